/*
 * A pop-up list of factions to choose from. ReInit shows the panel, keeps the caller's callback
 * and fills one slot per faction controller. Each slot's click goes through ButtonAction to that
 * callback. Closing the panel only hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBCRadioComponentSPSetFactionPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] public GameObject prefabSlot;
    [SerializeField] public RectTransform parentSlot;
    [SerializeField] private List<UIBCRadioComponentSPSetFactionSlotPanelScript> uiSlots = new List<UIBCRadioComponentSPSetFactionSlotPanelScript>();

    public Action<AIFactionController> Action;

    public void Init()
    {
        prefabSlot.gameObject.SetActive(false);
    }

    public void ReInit(List<AIFactionController> aiFactionControllers, AIFactionController aiFactionControllerSelected, Action<AIFactionController> action)
    {
        uiShiftHider.SetActive(true);

        Action = action;

        foreach (UIBCRadioComponentSPSetFactionSlotPanelScript uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(false);
        }

        // Slots made by earlier calls are reused by position. A prefab copy is created only when
        // the faction count goes past the pool size. Slots beyond the count stay hidden by the
        // loop above.
        for (int i = 0; i < aiFactionControllers.Count; i++)
        {
            UIBCRadioComponentSPSetFactionSlotPanelScript uiSlot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UIBCRadioComponentSPSetFactionSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            uiSlot.gameObject.SetActive(true);

            uiSlot.UIFactionBannerPanelScript.ReInit(aiFactionControllers[i], NTSettings.MAIN_OWNER_ID);
            uiSlot.TextFactionTitle.text = aiFactionControllers[i].GetName();
            // The check mark goes only on the faction that is the same reference as the selected
            // one. If the selected faction is null, no slot is marked.
            uiSlot.ImageCheckMark.enabled = (aiFactionControllers[i] == aiFactionControllerSelected);

            uiSlot.AIFactionController = aiFactionControllers[i];

            uiSlot.Action = ButtonAction;
        }
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Action is only assigned in ReInit, so ReInit has to run before any slot can be clicked.
    /// </summary>
    public void ButtonAction(AIFactionController aiController)
    {
        Action.Invoke(aiController);
    }
}
