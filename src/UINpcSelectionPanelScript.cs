/*
 * Shows a popup listing NPCs or animal types for the player to pick one; the TYPE values name the
 * features that open it. Both public ReInit overloads place the panel, store a callback of the
 * matching kind plus a referenced object, then fill pooled slot rows. The Npc path asks NpcManager
 * for a list based on the type and owner. The animal path builds its list from a cage's allowed
 * creature IDs. Before each fill, every slot is hidden and marked uninitialised, then reused or
 * created from the prefab. A pick returns through the matching ButtonActionSlot overload, which
 * fires the callback and closes.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UINpcSelectionPanelScript : MonoBehaviour
{
    public enum GRAVE_TYPE
    {
        YOURS = 0, OTHERS = 1
    }

    /// <summary>
    /// Passed to every slot, and decides which list ReInit(int) loads and which title it shows.
    /// </summary>
    public enum TYPE
    {
        BED = 0,
        GRAVE,
        DOCTOR,
        SPACE_PROGRAM,
        PRISON_GUARD,
        PET_OWNER,
        SELECT_ANIMALS_BUILDCOMPONENT_CAGE,
        SELECT_PREFER_NPC_CAGE,
        PLINTH,
    }

    //Object
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] private GameObject prefabNpcSelectionSlotPanel;
    [SerializeField] private Transform parentSlots;
    [SerializeField] private RectTransform rectTransformSlots;
    [SerializeField] private RectTransform rectTransformContent;

    [SerializeField] private TextMeshProUGUI textTitle;

    private bool isActive;
    private Action<Npc> action;
    /// <summary>
    /// Each public ReInit sets only its own callback, so the other keeps the value from an earlier
    /// call.
    /// </summary>
    private Action<ItemAnimal> actionItemAnimal;
    /// <summary>
    /// Given to every slot; for BED and the animal cage type it is also cast to the matching build
    /// component.
    /// </summary>
    private object ReferencedObject;
    private TYPE type;
    private GRAVE_TYPE graveType;

    private List<UINpcSelectionSlotPanelScript> uiSlots = new List<UINpcSelectionSlotPanelScript>();

    public void Init()
    {
        prefabNpcSelectionSlotPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws only initialised rows that show this creature, reusing the stored object and type.
    /// It does nothing while the panel is closed.
    /// </summary>
    public void TryReInitFace(Creature creature)
    {
        if (!isActive)
        {
            return;
        }

        for (int i = 0; i < uiSlots.Count; i++)
        {
            if (uiSlots[i].npc == creature && uiSlots[i].IsInit)
            {
                //je dois changer le visage a l'ancien
                uiSlots[i].ReInit(ReferencedObject, uiSlots[i].npc, type);
            }
        }
    }

    public void ReInit(Action<ItemAnimal> action, Vector3 positionAndHeight, TYPE type, int ownerID, object referencedObject = null)
    {
        this.type = type;

        if (!isActive)
        {
            isActive = true;
        }

        uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);

        rectTransform.anchoredPosition = positionAndHeight;
        // z of positionAndHeight sets the panel height; x and y set its position.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        actionItemAnimal = action;

        ReferencedObject = referencedObject;
        ReInitItem(ownerID);
    }

    private void ReInitItem(int ownerID)
    {
        textTitle.text = LanguageManager.GetEntry("ui_ingame_npcselectmenu_animal_title");

        List<ItemAnimal> animals = new List<ItemAnimal>();

        // Only the cage type fills the list; any other type leaves it empty, so every slot stays
        // hidden.
        if (type == TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE)
        {
            BuildComponentAnimalCage buildComponent = ReferencedObject as BuildComponentAnimalCage;
            ItemBuildComponentAnimalCage itemBuildComponent = buildComponent.ItemBuildComponent as ItemBuildComponentAnimalCage;
            // A null entry at index 0 gives a first row with no animal.
            animals.Add(null);

            foreach (int id in itemBuildComponent.PSIBuildComponentAnimalCage.AllowedCreaturesToLure)
            {
                // This one ID is left out when demo mode is on.
                if (Settings.IS_DEMOMODE && id == 65)
                {
                    continue;
                }

                animals.Add(ItemDataBase.GetItemByID<ItemAnimal>(id));
            }
        }

        for (int i = 0; i < uiSlots.Count; i++)
        {
            uiSlots[i].gameObject.SetActive(false);
            // Marking the slot uninitialised stops TryReInitFace from redrawing stale rows.
            uiSlots[i].SetInit(false);
        }

        for (int i = 0; i < animals.Count; i++)
        {
            UINpcSelectionSlotPanelScript script;

            if (i >= uiSlots.Count)
            {
                //je n'ai pas de slot pour accueillir un objet, donc je le créé, je l'ajoute a la liste
                script = UITools.CreateAndLinkPanelPrefab(prefabNpcSelectionSlotPanel, parentSlots, uiSlots);
            }
            else
            {
                script = uiSlots[i];
            }

            script.ReInitAnimal(ReferencedObject, animals[i], type);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);

        // Copies only the height, so the content keeps its own width while the scroll area fits
        // the rows.
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void ReInit(Action<Npc> action, Vector3 positionAndHeight, TYPE type, int ownerID, object referencedObject = null)
    {
        this.type = type;

        if (!isActive)
        {
            isActive = true;
        }

        uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);

        rectTransform.anchoredPosition = positionAndHeight;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

        this.action = action;

        ReferencedObject = referencedObject;
        ReInit(ownerID);
    }

    /// <summary>
    /// Default title; PET_OWNER and SELECT_PREFER_NPC_CAGE replace it below.
    /// </summary>
    private void ReInit(int ownerID)
    {
        textTitle.text = LanguageManager.GetEntry("ui_ingame_npcselectmenu_title");

        List<Npc> npcs = null;

        if (type == TYPE.BED)
        {
            npcs = NpcManager.GetALlNpcsOfOwnerAndRelationShipInSameBed(ownerID, (ReferencedObject as BuildComponentBed));
        }
        else if (type == TYPE.GRAVE)
        {
            npcs = NpcManager.GetAllNpcsOfOwnerHostileAndNeutralDead(ownerID);
        }
        else if (type == TYPE.DOCTOR)
        {
            npcs = NpcManager.GetAllNpcsOfOwner(ownerID);
        }
        else if (type == TYPE.SPACE_PROGRAM)
        {
            npcs = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
        }
        else if (type == TYPE.PRISON_GUARD)
        {
            npcs = NpcManager.GetAllNpcsOfOwner(ownerID);
        }
        else if (type == TYPE.PET_OWNER)
        {
            textTitle.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_edit_selectpetownermenu_title");
            npcs = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
            // A null entry at index 0 gives a first row meaning no owner.
            npcs.Insert(0, null);
        }
        else if (type == TYPE.SELECT_PREFER_NPC_CAGE)
        {
            textTitle.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_colonist_edit_selectprefernpcrmenu_title");
            npcs = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
            npcs.Insert(0, null);
        }
        else if (type == TYPE.SELECT_ANIMALS_BUILDCOMPONENT_CAGE)
        {
            // Returns before touching the slots, so rows already filled by ReInitItem stay as they
            // are.
            return;
        }

        for (int i = 0; i < uiSlots.Count; i++)
        {
            uiSlots[i].gameObject.SetActive(false);
            uiSlots[i].SetInit(false);
        }

        for (int i = 0; i < npcs.Count; i++)
        {
            UINpcSelectionSlotPanelScript script;

            if (i >= uiSlots.Count)
            {
                //je n'ai pas de slot pour accueillir un objet, donc je le créé, je l'ajoute a la liste
                script = UITools.CreateAndLinkPanelPrefab(prefabNpcSelectionSlotPanel, parentSlots, uiSlots);
            }
            else
            {
                script = uiSlots[i];
            }

            script.ReInit(ReferencedObject, npcs[i], type);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);

        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    private void ButtonActionSwitchYours()
    {
        graveType = GRAVE_TYPE.YOURS;
        ReInit(NTSettings.MAIN_OWNER_ID);
    }

    private void ButtonActionSwitchOthers()
    {
        graveType = GRAVE_TYPE.OTHERS;
        ReInit(NTSettings.MAIN_OWNER_ID);
    }

    /// <summary>
    /// Reloads the list for another owner without moving the panel or changing its callback.
    /// </summary>
    public void ReInitFromNpsChange(int ownerID)
    {
        ReInit(ownerID);
    }

    public void ButtonActionSlot(Npc npc)
    {
        // With no callback set, a click does nothing and the panel stays open.
        if (action != null)
        {
            action.Invoke(npc);
            SetNull();
            AudioKeys.Play("aui_ui_click00");
        }
    }

    /// <summary>
    /// Animal counterpart of the Npc overload, using the callback stored by the ItemAnimal ReInit.
    /// </summary>
    public void ButtonActionSlot(ItemAnimal itemAnimal)
    {
        if (actionItemAnimal != null)
        {
            actionItemAnimal.Invoke(itemAnimal);
            SetNull();
            AudioKeys.Play("aui_ui_click00");
        }
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        isActive = false;
        uiShiftHider.SetActive(false);
    }
}
