/*
 * Select-button panel whose click override is empty and skips the base handler, so clicks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIAICPListenerPanelScript : UIMainSelectButtonPanelScript
{
    [SerializeField]
    private UIAICPPanelScript UIAICPPanelScript;

    public override void OnPointerClick(PointerEventData eventData)
    {
    }
}
