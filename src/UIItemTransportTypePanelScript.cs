/*
 * Shows and switches an item unit's transport type with three option buttons: forbid, priority and
 * quest-marked. Init stores the callbacks the buttons invoke. ReInit reads the unit's status,
 * marks the matching button and swaps the forbid button's sprite and tooltip for the prisoner
 * variant when needed. It then hides options that do not apply to the container and resizes the
 * underline to the width of the options row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIItemTransportTypePanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageLineOptions;

    [SerializeField]
    private RectTransform rectransformOptions;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonForbid;

    [SerializeField]
    private Image imageUIButtonForbid;

    [SerializeField]
    private Sprite spriteUiButtonForbid;

    [SerializeField]
    private Sprite spriteUiButtonForbidPrisoner;

    [SerializeField]
    private UIToolTopPanelListener uiToolTopPanelListenerForbid;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonPriority;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonQuestMarked;

    /// <summary>
    /// Callbacks supplied by Init. Each button handler skips its callback when it is null but still
    /// plays the click.
    /// </summary>
    public Action ActionForbid;
    public Action ActionPriority;
    public Action ActionQuestMarked;

    public void Init(Action actionForbid, Action actionPriority, Action actionQuestMarked)
    {
        this.ActionForbid = actionForbid;
        this.ActionPriority = actionPriority;
        this.ActionQuestMarked = actionQuestMarked;
    }

    public void ReInit(ItemUnitResource itemUnit, ItemContainer itemContainer)
    {
        // The status stores the transport type as a raw value, which is cast back to the enum
        // here.
        ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType = (ItemFunctions.ITEM_TRANSPORT_TYPE)itemUnit.Status.TransportType;

        // The sprite and tooltip are reset to the plain forbid variant first, so a previous
        // prisoner state does not carry over. The null checks let a prefab leave these parts out.
        if (this.imageUIButtonForbid != null)
        {
            this.imageUIButtonForbid.sprite = this.spriteUiButtonForbid;
        }

        if (this.uiToolTopPanelListenerForbid != null)
        {
            this.uiToolTopPanelListenerForbid.ResetMsgLeftKey("tooltip_itemcontainers_forbid");
        }

        // A type that matches none of these branches leaves all three button images as they were.
        if (itemTransportType == ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT)
        {
            this.UIButtonForbid.SwitchObjectImage(false);
            this.UIButtonPriority.SwitchObjectImage(false);
            this.UIButtonQuestMarked.SwitchObjectImage(false);
        }
        else if (itemTransportType == ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN)
        {
            this.UIButtonForbid.SwitchObjectImage(true);
            this.UIButtonPriority.SwitchObjectImage(false);
            this.UIButtonQuestMarked.SwitchObjectImage(false);
        }
        else if (itemTransportType == ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER)
        {
            // Prisoner forbidding shows as the forbid button selected. It is told apart from plain
            // forbidding only by the alternate sprite and tooltip.
            this.UIButtonForbid.SwitchObjectImage(true);
            this.UIButtonPriority.SwitchObjectImage(false);
            this.UIButtonQuestMarked.SwitchObjectImage(false);

            if (this.imageUIButtonForbid != null)
            {
                this.imageUIButtonForbid.sprite = this.spriteUiButtonForbidPrisoner;
            }

            if (this.uiToolTopPanelListenerForbid != null)
            {
                this.uiToolTopPanelListenerForbid.ResetMsgLeftKey("tooltip_itemcontainers_forbid_prisoner");
            }
        }
        else if (itemTransportType == ItemFunctions.ITEM_TRANSPORT_TYPE.PRIORITY)
        {
            this.UIButtonForbid.SwitchObjectImage(false);
            this.UIButtonPriority.SwitchObjectImage(true);
            this.UIButtonQuestMarked.SwitchObjectImage(false);
        }
        else if (itemTransportType == ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED)
        {
            this.UIButtonForbid.SwitchObjectImage(false);
            this.UIButtonPriority.SwitchObjectImage(false);
            this.UIButtonQuestMarked.SwitchObjectImage(true);
        }

        // Priority is hidden for containers linked to a terrain zone item slot. With no container,
        // it stays visible.
        if (itemContainer != null && itemContainer.IsLinkedToTerrainZoneItemSlot())
        {
            this.UIButtonPriority.gameObject.SetActive(false);
        }
        else
        {
            this.UIButtonPriority.gameObject.SetActive(true);
        }      

        this.UIButtonQuestMarked.gameObject.SetActive(AIQuestManager.CheckItemContainerQuestMarkAllowed(itemContainer));
        // The options row is rebuilt now so its width reflects the buttons just shown or hidden.
        // The line then takes that width and keeps its own height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectransformOptions);
        this.imageLineOptions.rectTransform.sizeDelta = new Vector2(this.rectransformOptions.sizeDelta.x, this.imageLineOptions.rectTransform.sizeDelta.y);
    }

    public void ButtonActionForbid()
    {
        if (this.ActionForbid != null)
        {
            this.ActionForbid();
        }

        AudioKeys.Play("aui_ui_click00");
    }    

    public void ButtonActionPriority()
    {
        if (this.ActionPriority != null)
        {
            this.ActionPriority();
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionQuestMarked()
    {
        if (this.ActionQuestMarked != null)
        {
            this.ActionQuestMarked();
        }

        AudioKeys.Play("aui_ui_click00");
    }
}
