/*
 * Shows a hideable list of every radio message kind in AIRadioMessageManager.AIRadioMessageInfos,
 * with one pooled slot per entry. Each slot is flagged when the main owner already has a message
 * of that type. Picking a slot loads that message kind into
 * AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent. It then opens the set panel reached
 * through the global MainManager UI chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBCRadioComponentSPSelectPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private RectTransform parentSlot;

    [SerializeField]
    private List<UIBCRadioComponentSPSelectSlotPanelScript> uiSlots = new List<UIBCRadioComponentSPSelectSlotPanelScript>();

    public void Init()
    {
        prefabSlot.gameObject.SetActive(value: false);
        // The list starts hidden after Init.
        SetNull();
    }

    public void ReInit()
    {
        uiShiftHider.SetActive(isActive: true);
        ReInitSlots();
    }

    public void ReInitSlots()
    {
        foreach (UIBCRadioComponentSPSelectSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(value: false);
        }
        int slotIndex = 0;
        // Slots follow the dictionary's enumeration order, and slotIndex maps each entry to a
        // pooled slot or to a new one.
        foreach (KeyValuePair<string, AIRadioMessageInfo> aIRadioMessageInfo in AIRadioMessageManager.AIRadioMessageInfos)
        {
            UIBCRadioComponentSPSelectSlotPanelScript uIBCRadioComponentSPSelectSlotPanelScript = (slotIndex < uiSlots.Count) ? uiSlots[slotIndex] : UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
            uIBCRadioComponentSPSelectSlotPanelScript.gameObject.SetActive(value: true);
            // The existing-type check always uses MAIN_OWNER_ID, not the owner of the component on
            // display.
            uIBCRadioComponentSPSelectSlotPanelScript.ReInit(aIRadioMessageInfo.Value, AIRadioMessageManager.AIPlayerRadioMessageControllers[NTSettings.MAIN_OWNER_ID].IsMessageTypeAlreadyExisting(aIRadioMessageInfo.Value.MessageType), !AIRadioMessageManager.IsWFSA());
            slotIndex++;
        }
    }

    public void ButtonActionSlot(AIRadioMessageInfo aiInfo)
    {
        // The choice is stored in the shared current info before the set panel is opened with it.
        AIRadioMessageManager.AIPlayerRadioMessageInfoCurrent.ReInit(aiInfo);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.UIBCRadioComponentSPPanelScript.UIBCRadioComponentSPSetPanelScript.ReInit(aiInfo);
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(isActive: false);
    }
}
