/*
 * Swatch that opens the shared color picker on pointer down and receives its result. Init sets the
 * starting color, the callback and whether the swatch is debug-only. ActionSetColor, called by the
 * picker's Set button, updates the swatch and forwards the color to the callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIColorPickerTriggerPanelScript : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    Vector2 offSet;

    [SerializeField]
    RectTransform rectTransform;
    [SerializeField]
    Image imagePanel;
    [SerializeField]
    Image imageColor;

    bool isDebugRelated = false;
    Action<Color> actionSet;
    public Color Color;
    public void Init(Action<Color> action, Color color, bool isDebugRelated)
    {
        actionSet = action;
        Color = color;
        imageColor.color = Color;
        this.isDebugRelated = isDebugRelated;
    }

    public void ActionSetColor(Color color)
    {
        Color = color;
        imageColor.color = Color;

        if (actionSet != null)
        {
            actionSet(color);
        }
    }

    public void SetSelected(bool isSelected)
    {
        // Highlighted while the picker serves this swatch; the picker sets it back when it closes.
        imagePanel.color = (isSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Debug-only swatches do not open the picker while Settings.IS_GAMEMODE is set.
        if (isDebugRelated && Settings.IS_GAMEMODE)
        {
            return;
        }

        MainManager.UIManager.UIColorPickerPanelScript.SetAtPosition(this, rectTransform, offSet);
    }
}
