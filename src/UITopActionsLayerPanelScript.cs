/*
 * Top-bar button that steps either the cave transparent layer or the build transparent mode,
 * depending on Mode, and then shows the result. A left click passes +1 to TransparentLayerManager
 * and any other button passes -1. ResetFromTransparentMode then reads the manager's state back
 * into the label and, in build mode, into the sprite. The click sound also differs between left
 * and other buttons.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UITopActionsLayerPanelScript
/// </summary>
public class UITopActionsLayerPanelScript : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public enum MODE
    {
        CAVE = 0,
        BUILD = 1,
    }

    [SerializeField]
    private Image imageTransparentMode;
    [SerializeField]
    private TextMeshProUGUI textLayer;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeNull;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeWall;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeWallT;
    [SerializeField]
    private UnityEngine.Sprite spriteTranparentModeAll;

    /// <summary>
    /// Set per instance. It decides which manager call OnPointerDown makes and which branch
    /// ResetFromTransparentMode uses to refresh.
    /// </summary>
    public MODE Mode;

    protected bool isPointerIn = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Mode == MODE.CAVE)
        {
            // Left click gives +1; right or middle click gives -1.
            TransparentLayerManager.ChangeCaveTransparentLayer((eventData.button == PointerEventData.InputButton.Left) ? 1 : -1);
        }
        else
        {
            TransparentLayerManager.SwitchTransparentMode((eventData.button == PointerEventData.InputButton.Left) ? 1 : -1);
        }
        // Refreshes after the manager has changed, so the label matches the new state rather than
        // the old one.
        ResetFromTransparentMode();
        AudioKeys.Play((eventData.button == PointerEventData.InputButton.Left) ? "aui_ui_click00" : "aui_ui_click00_deep");
    }

    public void ResetFromTransparentMode()
    {
        if (Mode == MODE.CAVE)
        {
            // Cave mode also keys off CurrentTransparentModeSection. With no section it shows "-"
            // instead of the layer number.
            if (TransparentLayerManager.CurrentTransparentModeSection == null)
            {
                textLayer.text = "-";
            }
            else
            {
                textLayer.text = TransparentLayerManager.CAVE_TRANSPARENT_LAYER.ToString();
            }
        }
        else
        {
            if (TransparentLayerManager.CurrentTransparentModeSection == null)
            {
                textLayer.text = "-";
                imageTransparentMode.sprite = spriteTranparentModeNull;
            }
            else
            {
                // WALLS shows the wall sprite, HALF_WALLS the WallT sprite and HALF_WALLS_T the
                // all sprite. Any other value keeps the previous sprite.
                switch (TransparentLayerManager.CurrentTransparentModeSection.TransparentMode)
                {
                    case BUILD_TRANSPARENT_MODE.WALLS:
                        imageTransparentMode.sprite = spriteTranparentModeWall;
                        break;
                    case BUILD_TRANSPARENT_MODE.HALF_WALLS:
                        imageTransparentMode.sprite = spriteTranparentModeWallT;
                        break;
                    case BUILD_TRANSPARENT_MODE.HALF_WALLS_T:
                        imageTransparentMode.sprite = spriteTranparentModeAll;
                        break;
                }
                // Displays the section Index minus one; for example, Index 3 shows "2".
                textLayer.text = (TransparentLayerManager.CurrentTransparentModeSection.Index - 1) + string.Empty;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
    }
}
