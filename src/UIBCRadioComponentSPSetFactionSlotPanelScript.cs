/*
 * A faction entry button that passes its stored faction to the Action set by its parent list, on a
 * left click while it is enabled, visible and not disabled-selected.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCRadioComponentSPSetFactionSlotPanelScript : UIMainSelectButtonPanelScript
{
    [SerializeField] public UIFactionBannerPanelScript UIFactionBannerPanelScript;
    [SerializeField] public TextMeshProUGUI TextFactionTitle;
    [SerializeField] public Image ImageCheckMark;

    public AIFactionController AIFactionController;

    public Action<AIFactionController> Action;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (IsEnabled && !IsDisabledSelected && !IsInvisible && eventData.button == PointerEventData.InputButton.Left)
        {
            if (Action != null)
            {
                Action.Invoke(AIFactionController);
            }
        }

        // This runs for every click, including rejected ones and clicks with other buttons, so the
        // base class look is refreshed either way.
        UpdateSelectedPublic();
    }
}
