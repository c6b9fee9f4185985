/*
 * Shows one row of the item selection popup: the item's sprite and title, or a localized "none"
 * label with the sprite hidden when the item is null. The parent panel sets the selection mark,
 * and hovering switches the background between two preset colors. A left click sends the item to
 * the shared item selection panel in MainManager.UIManager, which fires its callback and closes.
 * Other mouse buttons only play a sound.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIItemSelectionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    //Object
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imageMark;

    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private Image imagePanel;

    private Item item;
    private Action<Item> action;

    /// <summary>
    /// Set by pointer enter and exit; ReInit re-applies it so a reused row keeps the right tint.
    /// </summary>
    private bool isPointerIn;

    public void ReInit(Item item, Action<Item> action)
    {
        this.item = item;

        this.action = action;

        if (item == null)
        {
            imageItem.enabled = false;
            textTitle.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = item.PSIItem.ItemSprite;
            textTitle.text = item.PSIItem.Title;
        }

        UpdateSelected();
    }

    public void SetSelected(bool isSelected)
    {
        imageMark.enabled = isSelected;
    }

    /// <summary>
    /// Calls the stored callback directly, while OnPointerClick goes through the panel held by
    /// MainManager.
    /// </summary>
    public void ButtonActionItem()
    {
        action.Invoke(item);
    }

    private void UpdateSelected()
    {
        // Hovered rows use the _50 panel color, all others the _40 color.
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
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIItemSelectionPanelScript.ButtonActionSlot(item);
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
