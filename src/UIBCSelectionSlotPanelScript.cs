/*
 * Draws one build component entry, its item sprite and title, in the selection list and passes
 * left clicks to the selection panel reached through MainManager. Hover switches the panel between
 * two shades; the mark is set separately by SetSelected.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCSelectionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imageMark;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imagePanel;

    private BuildComponent buildComponent;

    private Action<BuildComponent> action;

    private bool isPointerIn;

    public void ReInit(BuildComponent buildComponent, Action<BuildComponent> action)
    {
        this.buildComponent = buildComponent;
        this.action = action;
        // The component and its nested item data must be non-null here, since the sprite and title
        // are read straight from them.
        imageItem.sprite = buildComponent.ItemBuildComponent.PSIItem.ItemSprite;
        textTitle.text = buildComponent.ItemBuildComponent.PSIItem.Title;
        UpdateSelected();
    }

    public void SetSelected(bool isSelected)
    {
        imageMark.enabled = isSelected;
    }

    /// <summary>
    /// Uses the stored callback, whereas pointer clicks go through the global panel instead.
    /// </summary>
    public void ButtonActionItem()
    {
        action(buildComponent);
    }

    private void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Other mouse buttons only play a deeper click and select nothing.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIBCSelectionPanelScript.ButtonActionSlot(buildComponent);
        }
        else
        {
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }
}
