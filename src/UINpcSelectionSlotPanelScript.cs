/*
 * Fills one row of a selection list from either an animal item or an Npc, shows a name, a face,
 * two info lines and a mark, and tints its background for hover and disabled states. ReInitAnimal
 * and ReInit are the two entry points. Each one resets the shared fields (IsEnabled,
 * ReferencedObject, Type, npc, itemAnimal), applies text for the selection type, may hide the row,
 * and ends by calling UpdateSelected. Pointer enter and exit toggle isPointerIn and repaint the
 * row. A click sends itemAnimal or npc, chosen by the stored Type, to the UI manager's selection
 * panel, and it is ignored while the row is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UINpcSelectionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;

    [SerializeField]
    private TextMeshProUGUI textNpcName;
    [SerializeField]
    private TextMeshProUGUI textInfo0;
    [SerializeField]
    private TextMeshProUGUI textInfo1;

    /// <summary>
    /// Set only by the pointer enter and exit handlers and read by UpdateSelected. ReInit calls do
    /// not reset it, so a reused row that is still under the pointer keeps its highlight.
    /// </summary>
    private bool isPointerIn;

    [SerializeField]
    private Image imageMark;
    /// <summary>
    /// The object the selection is made for. It is cast as the type requires:
    /// BuildComponentAnimalCage for the two cage types and Animal for PET_OWNER.
    /// </summary>
    public object ReferencedObject;
    public Npc npc;
    public ItemAnimal itemAnimal;
    /// <summary>
    /// Stored so that OnPointerClick can decide whether to send itemAnimal or npc.
    /// </summary>
    private UINpcSelectionPanelScript.TYPE Type;

    /// <summary>
    /// Both ReInit methods set this to true on entry, even when they return early; SetInit lets the
    /// caller clear it.
    /// </summary>
    public bool IsInit;
    /// <summary>
    /// False greys the panel in UpdateSelected and makes OnPointerClick do nothing. Each ReInit
    /// call that passes its guard sets it back to true.
    /// </summary>
    public bool IsEnabled = true;

    /// <summary>
    /// For the types in IsNullAllowed the guard never returns. For other types it returns when the
    /// npc field, left over from an earlier call, is null, and the row then keeps its earlier
    /// content.
    /// </summary>
    public void ReInitAnimal(object referencedObject, ItemAnimal item, UINpcSelectionPanelScript.TYPE type) {
        IsInit = true;

        if (!this.IsNullAllowed(type) && this.npc == null) {
            return;
        }

        this.IsEnabled = true;
        this.ReferencedObject = referencedObject;
        this.Type = type;
        this.itemAnimal = item;
        // Cleared so that a click on an animal row can never send an Npc left over from a previous
        // ReInit.
        this.npc = null;

        uiNpcFaceSetPanelScript.ReInitFromItemAnimal(item, true, null);
        textNpcName.color = MainManager.Constants.COLOR_TEXT_GENERAL;

        // A null item is the "none" row; it has no name to show, so it gets the localized "none"
        // label instead.
        textNpcName.text = (item == null ? LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none") : item.PSIItem.Title);
        imageMark.enabled = false;
        base.gameObject.SetActive(true);
        textInfo0.text = string.Empty;
        textInfo1.text = string.Empty;

        textInfo0.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        textInfo1.color = MainManager.Constants.COLOR_TEXT_GENERAL;

        // The "none" row skips the pet checks and stays enabled.
        if (itemAnimal != null) {
            // The checks are ranked. A failed total limit is reported first, then a failed
            // per-animal limit, and only when both pass is the taming requirement shown. A row
            // that fails a limit stays visible but greyed and cannot be clicked.
            bool isLimitAround = AITameManager.IsAnimalAddAsPetMaxLimitAround(NTSettings.MAIN_OWNER_ID);
            bool isPetFromPlayerAllow = AITameManager.IsAnimalAddAsPetToPlayerAllowed(NTSettings.MAIN_OWNER_ID, itemAnimal);

            if (!isLimitAround) {
                textNpcName.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                textInfo1.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
                this.textInfo1.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_npcselectmenu_maxpetstotal_msg",
                    new string[] { AITameManager.MAX_PETS_PER_PLAYER.ToString() });
                this.IsEnabled = false;
            } else if (!isPetFromPlayerAllow) {
                textNpcName.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
                textInfo1.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
                this.textInfo1.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_npcselectmenu_maxpets_msg",
                    new string[] { itemAnimal.PSITameInfo.MaxPetsPerPlayer.ToString() });
                this.IsEnabled = false;
            } else {
                // The requirement turns negative only when it is strictly greater than the skill.
                // For example, a requirement of 3 with skill 2 is shown in the negative colour,
                // while 3 with skill 3 is shown in the positive colour.
                int skillLvl = NpcAttributeManager.GetMaxSkillLevelOfAIPlayer(NpcAttributeManager.SKILL_TYPE.TAMING, NTSettings.MAIN_OWNER_ID);
                this.textInfo1.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING,
                    itemAnimal.PSITameInfo.MinSkillLevelRequiered,
                    itemAnimal.PSITameInfo.MinSkillLevelRequiered > skillLvl ? MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE : MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
            }
        }

        if (type == UINpcSelectionPanelScript.TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE) {
            // The `as` cast yields null if referencedObject is not a cage, so this type expects a
            // cage. The row whose item equals the current lure gets the mark; when both are null,
            // the "none" row is the one marked.
            BuildComponentAnimalCage buildComponentAnimalCage  = referencedObject as BuildComponentAnimalCage;

            if (buildComponentAnimalCage.ItemAnimalLure == item) {
                imageMark.enabled = true;
            }
        } 
        
        this.UpdateSelected();
    }

    /// <summary>
    /// For types that do not allow null, a null npc returns before any field changes, so the row
    /// keeps its previous content and active state.
    /// </summary>
    public void ReInit(object referencedObject, Npc npc, UINpcSelectionPanelScript.TYPE type) {
        IsInit = true;

        if (!this.IsNullAllowed(type) && npc == null) {
            return;
        }

        this.IsEnabled = true;
        this.ReferencedObject = referencedObject;
        this.Type = type;
        this.npc = npc;
        this.itemAnimal = null;

        uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
        textNpcName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        textNpcName.text = (npc == null ? LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none") : npc.CreatureControlInfo.FirstName);
        imageMark.enabled = false;
        // The row is activated first so that the type blocks below can deactivate it. This means
        // the dead-or-living filter is applied again on every call.
        base.gameObject.SetActive(true);
        textInfo0.text = string.Empty;
        textInfo1.text = string.Empty;

        textInfo0.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        textInfo1.color = MainManager.Constants.COLOR_TEXT_GENERAL;

        // The diplomacy text is computed relative to the main owner. The mark shows that the npc
        // already occupies a grave slot.
        if (type == UINpcSelectionPanelScript.TYPE.GRAVE) {
            AIPlayer AIPlayerToDiplo = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);
            textInfo0.text = AIPlayerManager.GetDiplomacyTypeWithOtherPlayerName(AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID), AIPlayerToDiplo);
            if (npc.NpcStatusController.GraveNpcSlot !=null) {
                imageMark.enabled = true;
            }

            // only dead ai population can be selected
            if (!npc.NpcStatusController.IsDead()) {
                base.gameObject.SetActive(false);
            }
        }

        // Diplomacy text appears only for npcs owned by another player. The mark shows a link to a
        // bed slot.
        if (type == UINpcSelectionPanelScript.TYPE.PLINTH) {
            // from another player?
            if (!npc.NTIdentity.IsMainOwner()) {
                AIPlayer AIPlayerToDiplo = AIPlayerManager.GetAIPlayer(npc.NTIdentity.OwnerID);
                textInfo0.text = AIPlayerManager.GetDiplomacyTypeWithOtherPlayerName(AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID), AIPlayerToDiplo);
            } else {
                textInfo0.text = string.Empty;
            }
            if (npc.NpcStatusController.BedNpcSlotLinked !=null) {
                imageMark.enabled = true;
            }

            // only living ai population can be selected
            if (npc.NpcStatusController.IsDead()) {
                base.gameObject.SetActive(false);
            }
        }

        // Both info lines show medicine skill and the doctor trait. The mark shows that the npc is
        // already registered as a doctor.
        if (type == UINpcSelectionPanelScript.TYPE.DOCTOR) {
            textInfo0.text = NpcAttributeManager.GetMsgOfSkillWithColor(npc, NpcAttributeManager.SKILL_TYPE.MEDICINE);
            textInfo1.text = NpcAttributeManager.GetMsgOfTaitWithColor(npc, NpcTraitManager.TRAIT_TYPE.EXELLENTDOCTOR);

            if (AIMedicalManager.IsContainNpcDoctor(npc)) {
                imageMark.enabled = true;
            }

            // only living ai population can be selected
            if (npc.NpcStatusController.IsDead()) {
                base.gameObject.SetActive(false);
            }
        }

        if (type == UINpcSelectionPanelScript.TYPE.SPACE_PROGRAM) {
            if (npc.NpcStatusController.SPNpcSlot !=null) {
                imageMark.enabled = true;
            }

            // only living ai population can be selected
            if (npc.NpcStatusController.IsDead()) {
                base.gameObject.SetActive(false);
            }
        }

        // The same pattern as DOCTOR, using charisma skill, the prison-experience trait, and
        // registration as a guard.
        if (type == UINpcSelectionPanelScript.TYPE.PRISON_GUARD) {
            textInfo0.text = NpcAttributeManager.GetMsgOfSkillWithColor(npc, NpcAttributeManager.SKILL_TYPE.CHARISM);
            textInfo1.text = NpcAttributeManager.GetMsgOfTaitWithColor(npc, NpcTraitManager.TRAIT_TYPE.PRISONEXPERIENCE);

            if (AIPrisonManager.IsContainNpcGuard(npc)) {
                imageMark.enabled = true;
            }

            // only living ai population can be selected
            if (npc.NpcStatusController.IsDead()) {
                base.gameObject.SetActive(false);
            }
        }

        // A null npc here is the "everyone" row, which is marked when the cage's NpcPreferID is
        // -1. Otherwise the mark goes to the npc whose ID equals NpcPreferID.
        if (type == UINpcSelectionPanelScript.TYPE.SELECT_PREFER_NPC_CAGE) {
            Log.Writeln("NPC " + npc);
            if (npc == null) {
                textInfo0.text = string.Empty;
                textInfo1.text = string.Empty;
                textNpcName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_selected_everyone");

                if (((BuildComponentAnimalCage)referencedObject).NpcPreferID == -1) {
                    imageMark.enabled = true;
                }
            } else {
                textInfo0.text = NpcAttributeManager.GetMsgOfSkillWithColor(npc, NpcAttributeManager.SKILL_TYPE.TAMING);
                textInfo1.text = NpcAttributeManager.GetMsgOfTaitWithColor(npc, NpcTraitManager.TRAIT_TYPE.ANIMALFRIEND);

                if (((BuildComponentAnimalCage)referencedObject).NpcPreferID == npc.NTIdentity.ID) {
                    imageMark.enabled = true;
                }

                // dont select dead colonists
                if (npc.NpcStatusController.IsDead()) {
                    base.gameObject.SetActive(false);
                }
            }
        }

        // This reads the ReferencedObject field, which was just assigned, and hides the row when
        // that object is not an Animal.
        if (type == UINpcSelectionPanelScript.TYPE.PET_OWNER) {
            Animal animal = ReferencedObject as Animal;

            if (animal == null) {
                base.gameObject.SetActive(false);

            } else if (npc == null) {
                textInfo0.text = string.Empty;
                textInfo1.text = string.Empty;

                // Because npc is null in this branch, the "no owner" row is marked exactly when
                // the animal has no NpcOwner.
                if (animal.AnimalStatusController.StatusTameController.NpcOwner == npc) {
                    imageMark.enabled = true;
                }
            } else {
                textInfo0.text = string.Empty;
                textInfo1.text = LanguageManager.GetEntryAndReplaceValues(
                    "ui_ingame_npcselectmenu_petscount_msg", new string[] { npc.NpcStatusController.StatusTameController.AnimalsOwn.Count.ToString() });

                if (animal.AnimalStatusController.StatusTameController.NpcOwner == npc) {
                    imageMark.enabled = true;
                }

                // dont select dead colonists
                if (npc.NpcStatusController.IsDead()) {
                    base.gameObject.SetActive(false);
                }
            }
        }

        this.UpdateSelected();
    }

    public void SetInit(bool isInit) {
        this.IsInit = isInit;
    }

    /// <summary>
    /// The three types for which a null npc or item row has a meaning: no owner, no lure, and
    /// everyone.
    /// </summary>
    private bool IsNullAllowed(UINpcSelectionPanelScript.TYPE type) {
        return  (type == UINpcSelectionPanelScript.TYPE.PET_OWNER) || (type == UINpcSelectionPanelScript.TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE) || 
              (type == UINpcSelectionPanelScript.TYPE.SELECT_PREFER_NPC_CAGE);
    }

    /// <summary>
    /// A disabled row ignores hover and always shows the dimmest panel colour.
    /// </summary>
    private void UpdateSelected() {
        if (!IsEnabled) {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
            return;
        }

        if (isPointerIn) {
            // Unity adds colours component by component, so this brightens the base colour by the
            // highlight factor.
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        } else {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    /// <summary>
    /// Virtual so that subclasses can change click handling. The argument sent may be null for the
    /// "none" and "everyone" rows, and the receiving panel decides what a null selection means.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData) {
        if (!IsEnabled) {
            return;
        }
        if (Type == UINpcSelectionPanelScript.TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE) {
            MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(this.itemAnimal);
        } else {
            MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(this.npc);
        }
    }

    /// <summary>
    /// Repaints straight away so the highlight follows the pointer; UpdateSelected still keeps
    /// disabled rows unhighlighted.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        isPointerIn = true;
        this.UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData) {
        isPointerIn = false;
        this.UpdateSelected();
    }
}
