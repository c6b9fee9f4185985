/*
 * Lists the crew slots of a space program, one slot panel per entry in SPNI.SPNpcSlots, and
 * enables a ready image when the test phase could start, ignoring its timer. Slot panels call
 * ButtonActionSelect or ButtonActionRemove with their index. That index is kept in
 * currentSlotIndex, so ActionLinkNpc, handed to the NPC selection panel as its callback, knows
 * which slot to fill. Removing sends a null NPC for that slot, and TryReInitFace refreshes only
 * the slots showing a given creature.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UIBCSpaceProgramCCPanelScript : MonoBehaviour
{
    [SerializeField]
    GameObject prefabSlot;
    [SerializeField]
    Transform parentSlot;

    List<UIBCSpaceProgramCCSlotPanelScript> uiSlots = new List<UIBCSpaceProgramCCSlotPanelScript>();

    [SerializeField]
    Image imageReady;

    public BuildComponentSpaceProgram BuildComponent;
    public BuildComponentSpaceProgram.SPNpcsInfo SPNI;

    /// <summary>
    /// Slot of the last button press; ActionLinkNpc reads it later when the selection panel calls
    /// back, so it must be set before that panel opens.
    /// </summary>
    int currentSlotIndex;

    /// <summary>
    /// Slot count seen at the previous refresh, starting at zero.
    /// </summary>
    int lastCount;

    public void Init()
    {
        SetNull();
        prefabSlot.gameObject.SetActive(false);
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent, BuildComponentSpaceProgram.SPNpcsInfo spni)
    {
        gameObject.SetActive(true);

        this.BuildComponent = buildComponent;
        this.SPNI = spni;

        ReInitSlots();

        imageReady.enabled = buildComponent.SPTestPrepareInfoAll.IsStartTestPhaseValidExcludeTimer();
    }

    public void TryReInitFace(Creature creature)
    {
        for (int i=0;i<uiSlots.Count;i++)
        {
            if(uiSlots[i].npc == creature)
            {
                uiSlots[i].ReInit(this.BuildComponent, uiSlots[i].npc);
            }
        }
    }
    void ReInitSlots()
    {
        // Visibility is reset only when the count changes; with the same count the panels keep
        // their active state and are just refreshed. Example: going from 3 slots to 2 hides all,
        // then shows the first two.
        bool bNewCount = !(SPNI.SPNpcSlots.Count == lastCount);
        lastCount = SPNI.SPNpcSlots.Count;

        if (bNewCount)
        {
            foreach (UIBCSpaceProgramCCSlotPanelScript uiINFOFCCSlotPanelScript in uiSlots)
            {
                uiINFOFCCSlotPanelScript.gameObject.SetActive(false);
            }
        }

        for (int i=0;i<SPNI.SPNpcSlots.Count;i++)
        {
            UIBCSpaceProgramCCSlotPanelScript uiSlot = (i < uiSlots.Count) ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCSpaceProgramCCSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            // Reassigned on each refresh because panels are reused by position and the index is
            // what their buttons report back.
            uiSlot.SlotIndex = i;
            if (bNewCount) uiSlot.gameObject.SetActive(true);
            uiSlot.ReInit(BuildComponent, SPNI.SPNpcSlots[i].ReferencedNpc);
        }
    }

    void ActionLinkNpc(Npc npc)
    {
        SPNI.SendLinkNpc(npc, currentSlotIndex);
    }

    public void ButtonActionSelect(int slotIndex)
    {
        currentSlotIndex = slotIndex;
        MainManager.UIManager.UINpcSelectionPanelScript.ReInit(ActionLinkNpc, UIManager.POSITION_BUILDCOMPONENTMENU_NORMAL, UINpcSelectionPanelScript.TYPE.SPACE_PROGRAM, NTSettings.MAIN_OWNER_ID, BuildComponent);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionRemove(int slotIndex)
    {
        // A null NPC sent for the stored slot clears it.
        currentSlotIndex = slotIndex;
        ActionLinkNpc(null);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
