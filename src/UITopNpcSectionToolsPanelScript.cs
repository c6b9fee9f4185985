/*
 * Forwards presses of the NPC tools row buttons (AICP, move up, move down) to delegates that the
 * owner assigns. The delegates are invoked without a null check, so each must be set before its
 * button can be pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopNpcSectionToolsPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    RectTransform rectTransformAICP;
    [SerializeField]
    public UIButtonSwitch UIButtonAICP;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchUp;
    [SerializeField]
    public UIButtonSwitch UIButtonSwitchDown;

    public System.Action<RectTransform> ActionAICP;
    public System.Action ActionSwitchUp;
    public System.Action ActionSwitchDown;

    [SerializeField]
    public TextMeshProUGUI TextDebugIndex;

    public void ButtonActionAICP() 
    {
        // The AICP callback receives rectTransformAICP, so the receiver gets a rect belonging to
        // this row.
        ActionAICP.Invoke(rectTransformAICP);
    }

    public void ButtonActionSwitchUp()
    {
        ActionSwitchUp.Invoke();
    }

    public void ButtonActionSwitchDown()
    {
        ActionSwitchDown.Invoke();
    }
}
