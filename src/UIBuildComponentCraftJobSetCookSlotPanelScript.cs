/*
 * One selectable item row in the cook job setup. ReInit shows the item's sprite, count and title,
 * adds a marker for colonist items, and hides the row when the item is explorer-locked for the
 * main owner. A left or right click on the row, or a press on its check mark, calls Action with
 * the stored item ID and type byte, so Action must be set before use. Hovering switches the
 * background tint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System;

public class UIBuildComponentCraftJobSetCookSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
    [SerializeField]
    private UnityEngine.UI.Image imageItem;

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private TMPro.TextMeshProUGUI textCount;
    [SerializeField]
    private TMPro.TextMeshProUGUI textTitle;

    [SerializeField]
    private UIButtonCheckMark uiCheckMarkItem;

    /// <summary>
    /// Item ID and type captured by ReInit and passed back through Action.
    /// </summary>
    private int itemID;

    private byte type;

    /// <summary>
    /// Callback taking (item ID, type), which must be assigned before any click reaches the row.
    /// </summary>
    public Action<int, byte> Action;

    /// <summary>
    /// A type of 0 labels colonist items as others' and any other value labels them as yours. The
    /// check mark's down action is registered again on every call, and its on state comes from
    /// isOn.
    /// </summary>
    public void ReInit(Item item, int count, bool isOn ,byte type)
    {
        this.type = type;

        this.uiCheckMarkItem.SetActionDown(this.ButtonActionCheckMarkDownItem);
        this.uiCheckMarkItem.SetOn(isOn);
        this.UpdateSelected();

        this.imageItem.sprite = item.PSIItem.ItemSprite;

        this.textCount.text = count.ToString();
        this.itemID = item.PSIItem.ID;
        this.textTitle.text = item.PSIItem.Title;

        if(item is ItemColonist)
        {
            this.textTitle.text += " (" + (type == 0 ? LanguageManager.GetEntry(LKEY.UI_INGAME_RESOURCE_SPECIAL_TYPE_OTHERS) : LanguageManager.GetEntry(LKEY.UI_INGAME_RESOURCE_SPECIAL_TYPE_YOURS) )   + ")";
        }

        // Left inactive when the item is explorer-locked for the main owner, even though the row
        // was filled above.
        this.gameObject.SetActive(ItemExplorationManager.IsItemExplorerLocked(item, NTSettings.MAIN_OWNER_ID) == false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Left and right clicks do the same thing; other buttons are ignored.
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            this.Action(this.itemID, type);

            AudioKeys.Play("aui_ui_checkbox00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            this.Action(this.itemID, type);

            AudioKeys.Play("aui_ui_checkbox00");
        }
    }

    public void ButtonActionCheckMarkDownItem(UIButtonCheckMark u)
    {
        this.Action(this.itemID, type);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// The hover flag survives ReInit, so refilling a row under the cursor keeps the hover tint.
    /// </summary>
    bool isPointerIn = false;

    void UpdateSelected()
    {
        if(isPointerIn == true)
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
        else
        {
            this.imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isPointerIn = true;
        this.UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isPointerIn = false;
        this.UpdateSelected();
    }
}
