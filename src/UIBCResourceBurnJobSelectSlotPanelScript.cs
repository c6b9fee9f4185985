/*
 * One selectable resource-type slot in the job selection list, created and configured by
 * UIBCResourceBurnJobSelectPanelScript. It stores the type, a special flag and a callback. A left
 * or right click invokes the callback, and the two clicks differ only in the sound played.
 * Hovering switches the panel between two preset colors.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBCResourceBurnJobSelectSlotPanelScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private TextMeshProUGUI textTitle;

    public ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType;
    public Action<ItemFunctions.ITEM_RESOURCE_TYPE, bool> action;

    private bool isSpecial;

    private bool isPointerIn;

    //#################################################################################

    public void ReInit(ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType, Action<ItemFunctions.ITEM_RESOURCE_TYPE, bool> action, bool isSpecial)
    {
        // The title comes from both the type and the special flag, so the special corpse slot is
        // labeled through the same call.
        this.itemResourceType = itemResourceType;
        this.isSpecial = isSpecial;
        this.action = action;
        textTitle.text = ItemFunctions.GetItemResourceTypeNameSpecial(itemResourceType, isSpecial);

        // Re-applies the panel color for the current hover state, since the slot may already be
        // under the pointer.
        UpdateSelected();
    }

    //#################################################################################

    public void OnPointerClick(PointerEventData eventData)
    {
        // Left and right clicks run the same callback with the same arguments. Other buttons are
        // ignored.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            action(itemResourceType, isSpecial);
            AudioKeys.Play("aui_ui_click00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            action(itemResourceType, isSpecial);
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }

    //#################################################################################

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

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Enter and exit only flip the hover flag and recolor the panel. Selection itself happens
        // on click.
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }

}
