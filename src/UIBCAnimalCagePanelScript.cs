/*
 * Drives the build-menu panel of an animal cage. Init registers the checkmark and dropdown
 * callbacks and fills a static list of three localized mode labels, and ReInit binds a
 * BuildComponentAnimalCage and redraws every section from it. The ReInit* helpers read the cage's
 * lure animal, locked animal, food item and preferred NPC, and write text, colours and icons into
 * the serialized widgets. At most one of four sub-panels (none, lure, immobilized, closed) is left
 * active, chosen from IsAnimalLocked and Type. User actions do not change the cage directly: they
 * call its NTSet...Client methods, and the two selection buttons open the shared NPC selection
 * panel with a callback that passes the choice on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UIBCAnimalCagePanelScript : MonoBehaviour
{
    [SerializeField]
    private UIDropDownMenu uiDropDownMenuType;
    [SerializeField]
    private Image imageDropDownLocked;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkTenseMechanism;

    /// <summary>
    /// Mode sub-panels. ReInit uses mutually exclusive conditions for them, so at most one is
    /// active at a time.
    /// </summary>
    [SerializeField]
    private RectTransform panelNone;
    [SerializeField]
    private RectTransform panelLure;
    [SerializeField]
    private RectTransform panelImmobilized;
    [SerializeField]
    private RectTransform panelClosed;

    /// <summary>
    /// Widgets of the immobilized sub-panel. They show the same ItemAnimalLure as the lure widgets.
    /// </summary>
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectAnimalImmobilized;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScriptImmobilized;
    [SerializeField]
    private TextMeshProUGUI textAnimalImmobilizedName;
    [SerializeField]
    public TextMeshProUGUI textValueRecommededSkillImmobilized;
    [SerializeField]
    public TextMeshProUGUI textValueTrustValueImmobilized;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectAnimalLure;
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField]
    private TextMeshProUGUI textAnimalLureName;
    [SerializeField]
    public Image imageItem;
    [SerializeField]
    public TextMeshProUGUI textItemTitle;
    [SerializeField]
    public TextMeshProUGUI textItemCount;
    [SerializeField]
    public TextMeshProUGUI textItemProgress;
    [SerializeField]
    public Image imageProgress;
    [SerializeField]
    public TextMeshProUGUI textValueRange;
    [SerializeField]
    public TextMeshProUGUI textValueRecommededSkill;
    [SerializeField]
    public TextMeshProUGUI textValueMaxSkill;
    [SerializeField]
    public TextMeshProUGUI textMsgInfo;

    /// <summary>
    /// Widgets of the closed sub-panel, filled from the animal resolved by AnimalLockedID.
    /// </summary>
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScriptLocked;
    [SerializeField]
    private TextMeshProUGUI textAnimalLureNameLocked;
    [SerializeField]
    public Image imageItemLocked;
    [SerializeField]
    public TextMeshProUGUI textItemTitleLocked;
    [SerializeField]
    public TextMeshProUGUI textItemCountLocked;
    [SerializeField]
    public TextMeshProUGUI textValueTrustValueLocked;
    [SerializeField]
    public TextMeshProUGUI textValueRecommededSkillLocked;
    [SerializeField]
    public TextMeshProUGUI textValueMaxSkillLocked;

    /// <summary>
    /// Widgets of the preferred-NPC section, shown in every mode.
    /// </summary>
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScriptPreferNpc;
    [SerializeField]
    private TextMeshProUGUI textPreferNpcName;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonChangePreferNpc;

    /// <summary>
    /// The cage currently shown. Handlers return early while it is null.
    /// </summary>
    public BuildComponentAnimalCage BuildComponent;
    /// <summary>
    /// Shared by all instances. ReInit passes (int)Type as the selected index and
    /// DropDownActionType casts the index back to TYPE, so the Add order in Init must follow the
    /// enum: none, lure, immobilized.
    /// </summary>
    private static List<string> names = new List<string>();

    /// <summary>
    /// ReInit builds the dropdown from names, so Init must have run first or the dropdown gets an
    /// empty list.
    /// </summary>
    public void Init()
    {
        uiButtonCheckMarkTenseMechanism.SetActionClick(ButtonActionTenseMechanism);

        uiDropDownMenuType.SetActionDropDownOpen(DropDownActionOpen);
        uiDropDownMenuType.SetActionDropDownClose(DropDownActionClose);

        names.Add(LanguageManager.GetEntry("ui_ingame_bc_menu_animalcage_dropdown_none"));
        names.Add(LanguageManager.GetEntry("ui_ingame_bc_menu_animalcage_dropdown_trylure"));
        names.Add(LanguageManager.GetEntry("ui_ingame_bc_menu_animalcage_dropdown_immobilized"));
    }


    /// <summary>
    /// Passing null stores it and returns, leaving every widget as it was. Otherwise the control
    /// states are set first, then all sections are refreshed, hidden ones included, and last the
    /// sub-panels are switched.
    /// </summary>
    public void ReInit(BuildComponentAnimalCage buildComponent)
    {
        this.BuildComponent = buildComponent;
        if (this.BuildComponent == null)
            return;

        // While an animal is locked in, the mode dropdown is hidden and its settings below are
        // skipped.
        uiDropDownMenuType.gameObject.SetActive(!this.BuildComponent.IsAnimalLocked);
        if (!this.BuildComponent.IsAnimalLocked)
        {
            {
                // Clears the custom disabled colour first, so a colour set on an earlier ReInit
                // does not carry over.
                uiDropDownMenuType.SetDisabledCustomColor(false);
                uiDropDownMenuType.ReInit((int)this.BuildComponent.Type, DropDownActionType, UIDropDownMenu.CreateList(names.ToArray()));
                // Only the main owner can switch modes, and only while IsWFSV is false.
                uiDropDownMenuType.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && !this.BuildComponent.IsWFSV());
                // If the cage rejects a mode change, the lock icon is shown and the dropdown is
                // disabled. The custom colour is applied only when the permission check above
                // would have allowed editing.
                if (!this.BuildComponent.CheckChangeTypeValid())
                {
                    imageDropDownLocked.enabled = true;
                    uiDropDownMenuType.SetDisabledCustomColor(this.BuildComponent.NTIdentity.IsMainOwner() && !this.BuildComponent.IsWFSV());
                    uiDropDownMenuType.SetEnabled(false);
                }
                else
                {
                    imageDropDownLocked.enabled = false;
                }
            }
        }
        // The checkmark needs only main ownership; unlike the other controls, IsWFSV is not
        // checked.
        uiButtonCheckMarkTenseMechanism.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner());

        // Both selection buttons use the same condition because both change the same
        // ItemAnimalLure.
        uiButtonSelectAnimalLure.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && !this.BuildComponent.IsWFSV() && this.BuildComponent.CheckChangeItemAnimalLureValid());
        uiButtonSelectAnimalImmobilized.SetEnabled(this.BuildComponent.NTIdentity.IsMainOwner() && !this.BuildComponent.IsWFSV() && this.BuildComponent.CheckChangeItemAnimalLureValid());
        
        
        // Passes both the current and the wanted value, so the checkmark can show a requested
        // change.
        uiButtonCheckMarkTenseMechanism.SetFromWantBool(BuildComponent.WantBoolTenseMechanism.CurrentValue, BuildComponent.WantBoolTenseMechanism.WantValue);

        ReInitGeneralImmobiized();
        ReInitGeneralLure();
        ReInitGeneralLocked();
        ReInitAnimalImmobilized();
        ReInitAnimalLure();
        ReInitAnimalLocked();
        ReInitItemFoodOpen();
        ReInitItemFoodLocked();
        ReInitPreferColonist();

        panelNone.gameObject.SetActive(!this.BuildComponent.IsAnimalLocked && this.BuildComponent.Type == BuildComponentAnimalCage.TYPE.NONE);
        panelLure.gameObject.SetActive(!this.BuildComponent.IsAnimalLocked  && this.BuildComponent.Type == BuildComponentAnimalCage.TYPE.LURE);
        panelImmobilized.gameObject.SetActive(!this.BuildComponent.IsAnimalLocked && this.BuildComponent.Type == BuildComponentAnimalCage.TYPE.IMMOBILIZED);
        panelClosed.gameObject.SetActive(this.BuildComponent.IsAnimalLocked);
    }

    /// <summary>
    /// Colours the required taming level by comparing it with the owner's highest taming skill from
    /// NpcAttributeManager. For example, with 3 required and an owner maximum of 5, the text is
    /// positive; with 6 required, it is negative. Trust is formatted with "0.#" (4 gives "4", 2.5
    /// gives "2.5") and is always drawn in the negative colour.
    /// </summary>
    void ReInitGeneralImmobiized()
    {
        var psicast = this.BuildComponent.ItemBuildComponent as ItemBuildComponentAnimalCage;

        int MyOwnerTrainingSkillLevel = (NpcAttributeManager.GetMaxSkillLevelOfAIPlayer(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.NTIdentity.OwnerID));

        // With no lure animal chosen, both values show "-" in the general text colour.
        if (this.BuildComponent.ItemAnimalLure == null)
        {
            textValueRecommededSkillImmobilized.text = "-";
            textValueTrustValueImmobilized.text = "-";
            textValueTrustValueImmobilized.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            bool b = this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered <= MyOwnerTrainingSkillLevel;
            if (b)
                textValueRecommededSkillImmobilized.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered, MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
            else
                textValueRecommededSkillImmobilized.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered, MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
            textValueTrustValueImmobilized.text = this.BuildComponent.ItemAnimalLure.PSITameInfo.TrustValueOnLockImmobilized.ToString("0.#");
            textValueTrustValueImmobilized.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
        }
    }

    void ReInitGeneralLure()
    {
        var psicast = this.BuildComponent.ItemBuildComponent as ItemBuildComponentAnimalCage;

        // ItemBuildComponent must be an ItemBuildComponentAnimalCage. Otherwise the "as" cast
        // gives null and this line throws. A range of 12.5 is shown as "12.5m".
        textValueRange.text = (psicast.PSIBuildComponentAnimalCage.MaxLureRange).ToString("0.#") + "m";

        int MyOwnerTrainingSkillLevel = (NpcAttributeManager.GetMaxSkillLevelOfAIPlayer(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.NTIdentity.OwnerID));

        // With no lure animal, the required level shows "-" but the owner's maximum skill is still
        // shown, in the general colour.
        if (this.BuildComponent.ItemAnimalLure == null)
        {
            textValueRecommededSkill.text = "-" ;
            textValueMaxSkill.text = "-";
            textValueMaxSkill.text = MyOwnerTrainingSkillLevel.ToString();
            textValueMaxSkill.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            // The required level and the owner's maximum get the same colour, positive or
            // negative, set by one comparison.
            bool b = this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered <= MyOwnerTrainingSkillLevel;
            if (b)
            {
                textValueRecommededSkill.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING,
                    this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered,
                    MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);

                textValueMaxSkill.text = MyOwnerTrainingSkillLevel.ToString();
                textValueMaxSkill.color = MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE;
            }
            else
            {
                textValueRecommededSkill.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING,
                    this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered,
                    MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);

                textValueMaxSkill.text = MyOwnerTrainingSkillLevel.ToString() ;
                textValueMaxSkill.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE ; 
            }
        }
    }

    /// <summary>
    /// Resolves the locked animal by ID through NTIdentityManager. When it does not resolve, every
    /// value shows a placeholder in the general colour.
    /// </summary>
    void ReInitGeneralLocked()
    {
        var psicast = this.BuildComponent.ItemBuildComponent as ItemBuildComponentAnimalCage;

        Animal animal = NTIdentityManager.GetObjectAs<Animal>(this.BuildComponent.AnimalLockedID);

        int MyOwnerTrainingSkillLevel = (NpcAttributeManager.GetMaxSkillLevelOfAIPlayer(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.NTIdentity.OwnerID));


        if (animal == null)
        {
            textValueTrustValueLocked.text = "-/-";
            textValueRecommededSkillLocked.text = "-";

            textValueMaxSkillLocked.text = "-";
            textValueMaxSkillLocked.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textValueTrustValueLocked.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            // Formats the value as "current/required". For example, a trust of 3.5 toward this
            // owner and 10 needed to join gives "3.5/10".
            textValueTrustValueLocked.text = animal.AnimalStatusController.StatusTameController.GetFullTrustValue(this.BuildComponent.NTIdentity.OwnerID).ToString("0.#") + "/" + animal.AnimalStatusController.StatusTameController.GetTrustValueRequiredJoin().ToString("0.#");
            // A negative trust value is drawn in the negative colour; zero or more uses the
            // general colour.
            if (animal.LinkedCreatureStatusController.StatusTameController.GetFullTrustValue(this.BuildComponent.NTIdentity.OwnerID) < 0)
            {

                textValueTrustValueLocked.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
            }
            else
            {
                textValueTrustValueLocked.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }

            // The required level comes from the cage's ItemAnimalLure, not from the locked animal.
            bool b = this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered <= MyOwnerTrainingSkillLevel;
            if (b)
            {
                textValueRecommededSkillLocked.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered, MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE);
                textValueMaxSkillLocked.text = MyOwnerTrainingSkillLevel.ToString();
                textValueMaxSkillLocked.color = MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE;
            }
            else
            {
                textValueRecommededSkillLocked.text = NpcAttributeManager.GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE.TAMING, this.BuildComponent.ItemAnimalLure.PSITameInfo.MinSkillLevelRequiered, MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
                textValueMaxSkillLocked.text = MyOwnerTrainingSkillLevel.ToString();
                textValueMaxSkillLocked.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
            }
        }

    }

    /// <summary>
    /// NpcPreferID resolves to an Npc or to null. Null means no preferred colonist, so the face is
    /// cleared and the "everyone" label is shown.
    /// </summary>
    void ReInitPreferColonist()
    {
        Npc animal = NTIdentityManager.GetObjectAs<Npc>(this.BuildComponent.NpcPreferID);

        if (animal == null)
        {
            uiNpcFaceSetPanelScriptPreferNpc.ReInitFromCreature(null, false);
            textPreferNpcName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_selected_everyone");
        }
        else
        {
            uiNpcFaceSetPanelScriptPreferNpc.ReInitFromCreature(animal, false);
            textPreferNpcName.text = animal.CreatureControlInfo.FirstName;
        }

        // Refreshes the change button each time the preferred colonist is redrawn.
        ReInitOwnerPreferColonist();
    }

    /// <summary>
    /// The button text is set on every call, and the button is enabled only for the main owner
    /// while IsWFSV is false.
    /// </summary>
    void ReInitOwnerPreferColonist()
    {
        uiButtonChangePreferNpc.SetText(LanguageManager.GetEntry("ui_ingame_bc_menu_animalcage_title_buttonchengepetowner_title"));
        if (this.BuildComponent.NTIdentity.IsMainOwner() && !this.BuildComponent.IsWFSV())
        {
            uiButtonChangePreferNpc.SetEnabled(true);
        }
        else
        {
            uiButtonChangePreferNpc.SetEnabled(false);
        }
    }


    /// <summary>
    /// The face panel receives ItemAnimalLure even when it is null. Only the name falls back to the
    /// "none" label.
    /// </summary>
    void ReInitAnimalLure()
    {
        uiNpcFaceSetPanelScript.ReInitFromItemAnimal(this.BuildComponent.ItemAnimalLure, true);
        textAnimalLureName.text = (this.BuildComponent.ItemAnimalLure == null) ? LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none") : (this.BuildComponent.ItemAnimalLure.PSIItem.Title);
    }
    /// <summary>
    /// Shows the same ItemAnimalLure as ReInitAnimalLure, in the immobilized sub-panel.
    /// </summary>
    void ReInitAnimalImmobilized()
    {
        uiNpcFaceSetPanelScriptImmobilized.ReInitFromItemAnimal(this.BuildComponent.ItemAnimalLure, true);
        textAnimalImmobilizedName.text = (this.BuildComponent.ItemAnimalLure == null) ? LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none") : (this.BuildComponent.ItemAnimalLure.PSIItem.Title);
    }
    /// <summary>
    /// The name comes from the resolved animal's ItemCreature. When the ID does not resolve, the
    /// face panel gets null and the name shows "none".
    /// </summary>
    void ReInitAnimalLocked()
    {
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(this.BuildComponent.AnimalLockedID) as Animal;
        uiNpcFaceSetPanelScriptLocked.ReInitFromCreature(animal, false);
        textAnimalLureNameLocked.text = (animal == null) ? LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none") : (animal.ItemCreature.PSIItem.Title);
    }

    /// <summary>
    /// The food stock is read from item slot 0. With no ItemFood chosen, the icon, count and
    /// progress widgets are hidden, but their values are still computed below.
    /// </summary>
    void ReInitItemFoodOpen()
    {
        BCItemSlot bcitem = this.BuildComponent.BCI.BCItemSlots[0];

        if (this.BuildComponent.ItemFood == null)
        {
            imageItem.enabled = false;
            textItemTitle.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");

            textItemCount.enabled = false;
            textItemProgress.enabled = false;
            imageProgress.enabled = false;
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = this.BuildComponent.ItemFood.PSIItem.ItemSprite;
            textItemTitle.text = this.BuildComponent.ItemFood.PSIItem.Title;

            textItemCount.enabled = true;
            textItemProgress.enabled = true;
            imageProgress.enabled = true;
        }

        // Units count only when the slot holds the chosen food item; an empty slot or another item
        // counts as 0.
        int count = (bcitem.ItemUnit.IsNull() || bcitem.ItemUnit.Item != this.BuildComponent.ItemFood) ? 0 : bcitem.ItemUnit.Count;
        // For example, 3 units with a MaxCount of 8 give 0.375, shown as "3/8" and "37%", with the
        // bar filled to 0.375.
        float progress = (float)count / (float)this.BuildComponent.MaxCount;

        textItemCount.text = (count).ToString() + "/" + (this.BuildComponent.MaxCount).ToString();
        // The int cast truncates, so 0.999 is shown as 99%, not 100%.
        textItemProgress.text = ((int)(progress * 100)).ToString() + "%";
        imageProgress.fillAmount = progress;

    }

    /// <summary>
    /// The locked view does not show the stock. Its count text becomes a localized per-day feed
    /// message built from MaxCount.
    /// </summary>
    void ReInitItemFoodLocked()
    {
        BCItemSlot bcitem = this.BuildComponent.BCI.BCItemSlots[0];
        Animal animal = NTIdentityManager.GetObjectAs<Animal>(this.BuildComponent.AnimalLockedID);

        if (this.BuildComponent.ItemFood == null)
        {
            imageItemLocked.enabled = false;
            textItemTitleLocked.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
            
            textItemCountLocked.enabled = false;
        }
        else
        {
            imageItemLocked.enabled = true;
            imageItemLocked.sprite = this.BuildComponent.ItemFood.PSIItem.ItemSprite;
            textItemTitleLocked.text = this.BuildComponent.ItemFood.PSIItem.Title;

            textItemCountLocked.enabled = true;
        }

        int count = (bcitem.ItemUnit.IsNull() || bcitem.ItemUnit.Item != this.BuildComponent.ItemFood) ? 0 : bcitem.ItemUnit.Count;
        float progress = (float)count / (float)this.BuildComponent.MaxCount;
        textItemCountLocked.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_bc_menu_animalcage_title_animalfeed_per_day", new string[] { this.BuildComponent.MaxCount.ToString() });
    }

    /// <summary>
    /// Inverts WantValue rather than CurrentValue, so the click flips the requested state. The
    /// checkmark is redrawn from both values right away.
    /// </summary>
    private void ButtonActionTenseMechanism(UIButtonCheckMark u)
    {
        if (BuildComponent == null)
            return;

        this.BuildComponent.NTSetTenseMechanismClient(!this.BuildComponent.WantBoolTenseMechanism.WantValue); 
        uiButtonCheckMarkTenseMechanism.SetFromWantBool(this.BuildComponent.WantBoolTenseMechanism.CurrentValue, this.BuildComponent.WantBoolTenseMechanism.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");

    }

    /// <summary>
    /// Opens the shared selection panel in cage-animal mode for the cage's owner.
    /// ButtonActionSetNewAnimalLure receives the pick.
    /// </summary>
    public void ButtonActionButtonSelectAnimalLure()
    {
        if (this.BuildComponent == null)
            return;

        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ButtonActionSetNewAnimalLure, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE, this.BuildComponent.NTIdentity.OwnerID, this.BuildComponent);
        AudioKeys.Play("aui_ui_click00");

        UIManager.IsClosingPanels = true;
    }

    /// <summary>
    /// Only forwards the pick to the cage; the panel's widgets are not redrawn here.
    /// </summary>
    private void ButtonActionSetNewAnimalLure(ItemAnimal item)
    {
        if (this.BuildComponent == null)
            return;

        BuildComponent.NTSetAnimalLureClient(item);
    }

    /// <summary>
    /// The menu index is cast straight to TYPE, matching the order of names.
    /// </summary>
    private void DropDownActionType(int value)
    {
        if (this.BuildComponent == null)
            return;

        this.BuildComponent.NTSetTypeClient((BuildComponentAnimalCage.TYPE)value);
    }

    private void DropDownActionOpen()
    {

    }
    private void DropDownActionClose()
    {

    }
    /// <summary>
    /// Opens the selection panel in preferred-NPC mode. It passes NTSettings.MAIN_OWNER_ID as the
    /// owner, where the lure selection passes the cage's OwnerID.
    /// </summary>
    public void ButtonActionChangePrefferNpc()
    {
        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionLinkNpc, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.SELECT_PREFER_NPC_CAGE, NTSettings.MAIN_OWNER_ID, BuildComponent);
        AudioKeys.Play("aui_ui_click00");

        UIManager.IsClosingPanels = true;
    }

    /// <summary>
    /// Forwards the chosen Npc to the cage without touching the widgets.
    /// </summary>
    private void ActionLinkNpc(Npc npc)
    {
        if (this.BuildComponent == null)
            return;

        BuildComponent.NTSetPreferrefNpcClient(npc);
    }
}
