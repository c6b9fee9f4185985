/*
 * Sets up one debug row: Reinit wires the click handler, sets the label text, then sets the check
 * mark's starting on state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopSettingsDebugSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIButtonCheckMark UIButtonCheckMark;

    [SerializeField]
    public TextMeshProUGUI Text;

    public void Reinit(Action<UIButtonCheckMark> action, string text, bool isOn)
    {
        UIButtonCheckMark.SetActionClick(action);
        Text.text = text;
        UIButtonCheckMark.SetOn(isOn);
    }
}
