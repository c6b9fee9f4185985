/*
 * Runs the bed build-component menu: a bed type dropdown, one panel per bed slot, the healing
 * factor and room stats. Init hides the slot prefab and hooks the dropdown events. ReInit binds a
 * bed and rebuilds the type list, then the slots, then the stats. Unity's Update then refreshes
 * only the stats each frame. Slot buttons record the slot index in currentSlotIndex, so a later
 * NPC choice from the selection panel is linked into the right slot.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBedPanelScript : MonoBehaviour
{
    public BuildComponentBed BuildComponentBed;

    [SerializeField] Color colorColonist;
    [SerializeField] Color colorColonistH;

    [SerializeField] Color colorGuest;
    [SerializeField] Color colorGuestH;

    [SerializeField] Color colorHospital;
    [SerializeField] Color colorHospitalH;

    [SerializeField] Color colorPriosn;
    [SerializeField] Color colorPrisonH;

    [SerializeField] GameObject prefabBedSlot;
    [SerializeField] Transform parentBedSlot;

    [SerializeField] UIDropDownMenu uiDropDownMenuType;
    [SerializeField] Image imageDropDownLocked;

    [SerializeField] TextMeshProUGUI textHealFactor;

    [SerializeField] TextMeshProUGUI textRoomSize;
    [SerializeField] TextMeshProUGUI textRoomBeauty;
    [SerializeField] TextMeshProUGUI textRoomDemoralize;

    /// <summary>
    /// Slot chosen by the last select or remove button. ActionLinkNpc reads it when the selection
    /// panel calls back.
    /// </summary>
    private int currentSlotIndex;

    private List<UIBedSlotPanelScript> uiBedSlots = new List<UIBedSlotPanelScript>();
    /// <summary>
    /// Slot count seen by the last ReInitSlots; a change triggers the hide and reorder pass.
    /// </summary>
    private int lastCount = 0;

    public void Init()
    {
        // The prefab is hidden because it serves only as a template for the slot panels.
        prefabBedSlot.gameObject.SetActive(false);

        uiDropDownMenuType.SetActionDropDownOpen(new System.Action(DropDownActionOpen));
        uiDropDownMenuType.SetActionDropDownClose(new System.Action(DropDownActionClose));
    }

    public void ReInit(BuildComponentBed buildComponentBed)
    {
        this.BuildComponentBed = buildComponentBed;

        ReInitType(buildComponentBed);

        ReInitSlots(buildComponentBed);

        UpdatePanel();
    }

    /// <summary>
    /// Static and cleared on each call, so all bed panels share one buffer for the dropdown labels.
    /// </summary>
    static List<string> names = new List<string>();
    public void ReInitType(BuildComponentBed buildComponentBed)
    {
        if (buildComponentBed == null)
        {
            return;
        }

        names.Clear();

        foreach (PSIBuildBedInfo.PSIBedTypeInfo ii in ((ItemBuildComponentBed)buildComponentBed.ItemBuildComponent).PSIBuildBedInfo.PSIBedTypeInfos)
        {
            // In demo mode, prison types are left out of the dropdown list.
            if (Settings.IS_DEMOMODE && ii.BedType == BuildComponentBed.BED_TYPE.PRISON)
            {
                continue;
            }

            // The label key is built from the lower-cased enum name, for example HOSPITAL gives
            // the suffix "hospital".
            names.Add(LanguageManager.GetEntry("ui_ingame_bc_menu_bed_type_" + ii.BedType.ToString().ToLower()));
        }

        uiDropDownMenuType.SetDisabledCustomColor(false);
        uiDropDownMenuType.ReInit(buildComponentBed.GetIndexOfBedType(buildComponentBed.Type), new System.Action<int>(DropDownActionType), UIDropDownMenu.CreateList(names.ToArray()));
        // Type changes are allowed only for the main owner and only while IsWFSV is false.
        uiDropDownMenuType.SetEnabled(buildComponentBed.NTIdentity.IsMainOwner() && !buildComponentBed.IsWFSV());

        // Normal beds use the guest colors and guest beds use the colonist colors.
        if (buildComponentBed.Type == BuildComponentBed.BED_TYPE.NORMAL)
        {
            uiDropDownMenuType.SetCustomColors(true, colorGuest, colorGuestH);
        }else if (buildComponentBed.Type == BuildComponentBed.BED_TYPE.GUEST)
        {
            uiDropDownMenuType.SetCustomColors(true, colorColonist, colorColonistH);
        }else if (buildComponentBed.Type == BuildComponentBed.BED_TYPE.HOSPITAL)
        {
            uiDropDownMenuType.SetCustomColors(true, colorHospital, colorHospitalH);
        }else if (buildComponentBed.Type == BuildComponentBed.BED_TYPE.PRISON)
        {
            uiDropDownMenuType.SetCustomColors(true, colorPriosn, colorPrisonH);
        }

        // When a prisoner locks this bed, the lock icon appears and the dropdown is disabled. The
        // disabled custom color is only used when the owner could otherwise change the type.
        if (AIPrisonManager.IsBedLockedByPrisoner(this.BuildComponentBed))
        {
            imageDropDownLocked.enabled = true;
            uiDropDownMenuType.SetDisabledCustomColor(buildComponentBed.NTIdentity.IsMainOwner() && !buildComponentBed.IsWFSV());
            uiDropDownMenuType.SetEnabled(false);
        }else
        {
            imageDropDownLocked.enabled = false;
        }
    }

    /// <summary>
    /// Refreshes only the slot panels whose Npc matches, for example after that creature's face has
    /// changed.
    /// </summary>
    public void TryReInitFace(Creature creature)
    {
        for (int i = 0; i < this.uiBedSlots.Count; i++)
        {
            if (this.uiBedSlots[i].Npc == creature)
            {
                this.uiBedSlots[i].ReInit(BuildComponentBed, this.uiBedSlots[i].Npc);
            }
        }
    }

    private void ReInitSlots(BuildComponentBed buildComponentBed)
    {
        // Only the count is compared; with the same count, existing panels are just re-bound
        // below.
        bool changed = buildComponentBed.BedSlots.Count != lastCount;
        lastCount = buildComponentBed.BedSlots.Count;

        if (changed)
        {
            foreach (UIBedSlotPanelScript u in uiBedSlots)
            {
                u.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < buildComponentBed.BedSlots.Count; i++)
        {
            UIBedSlotPanelScript us;
            // Panels are created one at a time as i reaches the list size, so the list grows by
            // one per missing slot.
            if (i == uiBedSlots.Count)
            {
                us = UITools.CreateAndLinkPanelPrefab<UIBedSlotPanelScript>(prefabBedSlot, parentBedSlot, uiBedSlots);
            }else
            {
                us = uiBedSlots[i];
            }

            // SlotIndex is set on every pass, so the panel's buttons report the right index to
            // ButtonActionSelect and ButtonActionRemove.
            us.SlotIndex = i;

            if (changed)
            {
                us.gameObject.SetActive(true);
                // Each reactivated panel is moved to the top, so after the loop the order is
                // reversed: for 3 slots, the panels read 2, 1, 0.
                us.transform.SetAsFirstSibling();
            }

            // Normal and prison beds show the directly referenced resident. Other types show
            // whoever holds the progress lock, or nothing if it is not an Npc.
            if (buildComponentBed.Type == BuildComponentBed.BED_TYPE.NORMAL)
            {
                us.ReInit(buildComponentBed, buildComponentBed.BedSlots[i].ReferencedNpc);
            }else if(buildComponentBed.Type == BuildComponentBed.BED_TYPE.PRISON)
            {
                us.ReInit(buildComponentBed, buildComponentBed.BedSlots[i].ReferencedNpc);
            }
            else
            {
                us.ReInit(buildComponentBed, buildComponentBed.BedSlots[i].ProgressLockNpc.GetReferencedObject() as Npc);
            }

        }
    }


    private void Update()
    {
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        if (BuildComponentBed == null)
        {
            return;
        }

        // Healing factor comes from the bed item's info rather than the live component state.
        textHealFactor.text = NpcAttributeManager.GetMsgOfNpcAttributeInfo(NpcAttributeManager.ATT_MOD.HEALING_FACTOR, ((ItemBuildComponentBed)BuildComponentBed.ItemBuildComponent).PSIBuildBedInfo.HealingFactor, true, true);

        // Without a room, all three stats show "-". Otherwise beauty and demoralize use "0.#", for
        // example 4.0 gives "4" and 3.2 gives "3.2".
        if (BuildComponentBed.ReferencedRoom == null)
        {
            textRoomSize.text = "-";
            textRoomBeauty.text = "-";
            textRoomDemoralize.text = "-";
        }else
        {
            textRoomSize.text = BuildComponentBed.ReferencedRoom.TotalRoomInfo.FloorsTotal.ToString() + "m²";
            textRoomBeauty.text = BuildComponentBed.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue.ToString("0.#");
            textRoomDemoralize.text = BuildComponentBed.ReferencedRoom.TotalRoomInfo.TotaleDemoralizeValue.ToString("0.#");
        }
    }

    private void ActionLinkNpc(Npc npc)
    {
        // Sends the NPC for the stored slot index; passing null, as ButtonActionRemove does,
        // clears the slot.
        BuildComponentBed.SendLinkNpc(npc, currentSlotIndex);
    }

    public void ButtonActionSelect(int slotIndex)
    {
        if (BuildComponentBed == null)
        {
            return;
        }

        currentSlotIndex = slotIndex;

        // Prison beds open the prisoner info for the slot's resident. Other types open NPC
        // selection, with ActionLinkNpc as the callback and this bed passed along.
        if (BuildComponentBed.Type == BuildComponentBed.BED_TYPE.PRISON)
        {
            MainManager.UIManager.UIPrisonerInfoPanelScript.ReInit(BuildComponentBed.BedSlots[currentSlotIndex].ReferencedNpc, UIManager.POSITION_BUILDCOMPONENTMENU_PRISON);
            AudioKeys.Play("aui_ui_click00");
        }else
        {
            MainManager.UIManager.UINpcSelectionPanelScript.ReInit(new System.Action<Npc>(ActionLinkNpc), UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.BED, NTSettings.MAIN_OWNER_ID, BuildComponentBed);
            AudioKeys.Play("aui_ui_click00");
        }

        // Closes the type dropdown so it does not stay open over the panel that was just opened.
        uiDropDownMenuType.CloseMenu();
    }

    public void ButtonActionRemove(int slotIndex)
    {
        currentSlotIndex = slotIndex;

        ActionLinkNpc(null);

        AudioKeys.Play("aui_ui_click00");
    }

    private void DropDownActionType(int value)
    {
        if (BuildComponentBed == null)
        {
            return;
        }

        // Sends the chosen dropdown index to the component as is; this panel makes no local type
        // change here.
        BuildComponentBed.NT_SendChangeTypeClient(value);
    }

    private void DropDownActionOpen()
    {
        // Opening or closing the dropdown clears the NPC selection panel so the two do not
        // overlap.
        MainManager.UIManager.UINpcSelectionPanelScript.SetNull();
    }

    private void DropDownActionClose()
    {
        MainManager.UIManager.UINpcSelectionPanelScript.SetNull();
    }

}
