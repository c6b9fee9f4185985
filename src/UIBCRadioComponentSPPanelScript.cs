/*
 * Runs the station page of the radio UI: it lists the owner's radio messages as slots, hosts the
 * select, set and info sub-panels, and offers a button to start a new call. ReInit enables the
 * call button for the main owner only, rebuilds the message slots from the controller at the
 * component's owner id, refreshes the select list, and then refreshes the info panel if it is
 * open. Making a call hides the set panel and opens the select panel. The negation of
 * AIRadioMessageManager.IsWFSA() is passed as the enabled flag to both the info panel and the
 * select slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBCRadioComponentSPPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIBCRadioComponentSPSelectPanelScript UIBCRadioComponentSPSelectPanelScript;

    [SerializeField]
    public UIBCRadioComponentSPSetPanelScript UIBCRadioComponentSPSetPanelScript;

    [SerializeField]
    public UIBCRadioComponentSPInfoPanelScript UIBCRadioComponentSPInfoPanelScript;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonMakeRadioCall;

    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private RectTransform parentSlot;

    /// <summary>
    /// Keeps the last component passed; ButtonActionInfoMenu reads its owner id, so ReInit must
    /// have run with a non-null component first.
    /// </summary>
    public BuildComponentRadioComponent BuildComponentRadioComponent;

    [SerializeField]
    private List<UIBCRadioComponentSPSlotPanelScript> uiSlots = new List<UIBCRadioComponentSPSlotPanelScript>();

    public void Init()
    {
        UIBCRadioComponentSPSelectPanelScript.Init();
        UIBCRadioComponentSPSetPanelScript.Init();
        UIBCRadioComponentSPInfoPanelScript.Init();
        prefabSlot.gameObject.SetActive(value: false);
    }

    public void ReInit(BuildComponentRadioComponent buildComponent)
    {
        BuildComponentRadioComponent = buildComponent;
        // A null component leaves the slots and sub-panels unchanged.
        if (!(BuildComponentRadioComponent == null))
        {
            uiSelectButtonMakeRadioCall.SetEnabled(buildComponent.NTIdentity.IsMainOwner());
            ReInitSlots();
            UIBCRadioComponentSPSelectPanelScript.ReInitSlots();
            UIBCRadioComponentSPInfoPanelScript.ReInitWhenActive(BuildComponentRadioComponent.NTIdentity.OwnerID, !AIRadioMessageManager.IsWFSA());
        }
    }

    private void ReInitSlots()
    {
        foreach (UIBCRadioComponentSPSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(value: false);
        }
        // AIPlayerRadioMessageControllers must resolve the component's owner id to a controller.
        AIRadioMessageManager.AIPlayerRadioMessageController aIPlayerRadioMessageController = AIRadioMessageManager.AIPlayerRadioMessageControllers[BuildComponentRadioComponent.NTIdentity.OwnerID];
        // A separate counter is needed because foreach gives no index; it chooses a pooled slot or
        // adds a new one when the pool is too short.
        int slotIndex = 0;
        foreach (AIRadioMessageManager.AIPlayerRadioMessageInfo aIPlayerRadioMessageInfo in aIPlayerRadioMessageController.AIPlayerRadioMessageInfos)
        {
            UIBCRadioComponentSPSlotPanelScript uIBCRadioComponentSPSlotPanelScript = (slotIndex < uiSlots.Count) ? uiSlots[slotIndex] : UITools.CreateAndLinkPanelPrefab(prefabSlot, parentSlot, uiSlots);
            uIBCRadioComponentSPSlotPanelScript.gameObject.SetActive(value: true);
            uIBCRadioComponentSPSlotPanelScript.ReInit(aIPlayerRadioMessageInfo, BuildComponentRadioComponent.NTIdentity.OwnerID);
            slotIndex++;
        }
    }

    /// <summary>
    /// Opens the info pop-up for the clicked message, checked against this component's owner.
    /// </summary>
    public void ButtonActionInfoMenu(AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfo)
    {
        UIBCRadioComponentSPInfoPanelScript.ReInit(aiInfo, BuildComponentRadioComponent.NTIdentity.OwnerID, !AIRadioMessageManager.IsWFSA());
    }

    public void ButtonActionMakeRadioCall()
    {
        // Hides the set panel before the select list is reopened.
        UIBCRadioComponentSPSetPanelScript.SetNull();
        UIBCRadioComponentSPSelectPanelScript.ReInit();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        UIBCRadioComponentSPSetPanelScript.SetNull();
        UIBCRadioComponentSPSelectPanelScript.SetNull();
        UIBCRadioComponentSPInfoPanelScript.SetNull();
    }
}
