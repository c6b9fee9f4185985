/*
 * One checkable item row in the burn job editor, created and reused by
 * UIBCResourceBurnJobSetPanelScript. ReInit stores the item, its byte type and the panel's
 * callback, fills in the title and icon, and sets the checkmark. It also hides the row when the
 * item is exploration-locked for the main owner. A left click, a right click and the checkmark all
 * invoke the same callback with the stored item and type.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBCResourceBurnJobSetSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{

    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private UIButtonCheckMark uiCheckMarkItem;

    public Item Item;
    public Action<Item, byte> action;

    /// <summary>
    /// The type is passed back through the callback unchanged, so the panel can tell apart two
    /// entries that share one item ID.
    /// </summary>
    private byte type;

    private bool isPointerIn;

    //#################################################################################

    public void ReInit(Item item, Action<Item, byte> action, bool isOn, byte type)
    {
        this.Item = item;
        this.action = action;
        this.type = type;

        textTitle.text = this.Item.PSIItem.Title;
        imageItem.sprite = this.Item.PSIItem.ItemSprite;

        if (item is ItemColonist)
        {
            // Colonist items get a suffix: type 0 picks the "others" entry, and any other value
            // picks the "yours" entry.
            textTitle.text += " (" + (type == 0 ? LanguageManager.GetEntry("ui_ingame_resource_special_type_others") : LanguageManager.GetEntry("ui_ingame_resource_special_type_yours")) + ")";
        }

        // The handler is set on every ReInit because rows are reused. It reads the current Item
        // and type fields when it is called.
        uiCheckMarkItem.SetActionDown(ButtonActionCheckMarkDownItem);
        uiCheckMarkItem.SetOn(isOn);

        UpdateSelected();

        // isExplored
        this.gameObject.SetActive(!ItemExplorationManager.IsItemExplorerLocked(item, NTSettings.MAIN_OWNER_ID));
    }

    //#################################################################################

    public void OnPointerClick(PointerEventData eventData)
    {
        // Both mouse buttons trigger the same callback and sound. Other buttons are ignored.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            action(Item, type);
            AudioKeys.Play("aui_ui_checkbox00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            action(Item, type);
            AudioKeys.Play("aui_ui_checkbox00");
        }
    }
    
    public void ButtonActionCheckMarkDownItem(UIButtonCheckMark u)
    {
        action(Item, type);
        AudioKeys.Play("aui_ui_checkbox00");
    }
    
    //#################################################################################

    private void UpdateSelected()
    {
        // Only hovering changes the panel color. Whether the item is checked is shown by the
        // checkmark alone.
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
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
    //#################################################################################

}
