/*
 * One clickable slot in the build selection lists. It holds the build item it shows, draws that
 * item into two images and reacts to mouse presses. A left press runs the caller's actionAlt if
 * one is set. Otherwise it clears the general build tab's selection, switches to construction
 * build mode with this item, marks the item selected and closes the item info panel. A right press
 * opens the item info panel for the item.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBuildSelectSlotPanelScript : UIMainSelectButtonPanelScript, IPointerClickHandler, IPointerDownHandler, IEventSystemHandler
{
    [SerializeField]
    private Image imageItem;

    [SerializeField]
    private Image imageItem2;

    public ItemBuildComponent LinkedItemBuildComponent { get; private set; }

    /// <summary>
    /// Overwritten by every SetUpFromItem call; passing null, the default, brings back the
    /// build-mode behaviour on left press.
    /// </summary>
    public Action<UIBuildSelectSlotPanelScript> actionAlt;

    public void SetUpFromItem(ItemBuildComponent itemBuildComponent, Action<UIBuildSelectSlotPanelScript> actionAlt = null)
    {
        LinkedItemBuildComponent = itemBuildComponent;
        UITools.CreateItemImage(itemBuildComponent, ref imageItem, ref imageItem2);
        this.actionAlt = actionAlt;
    }

    public void SetUpColor(Color color)
    {
        imageItem.color = color;
        imageItem2.color = color;
    }

    public void SetUpColor(Color color0, Color color1)
    {
        imageItem.color = color0;
        imageItem2.color = color1;
    }

    /// <summary>
    /// Left empty, so the base class's click handling does not run; all input is handled in
    /// OnPointerDown, on press rather than release.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // The alternate action plays the click sound and returns before any build-mode switch.
            if (actionAlt != null)
            {
                AudioKeys.Play("aui_ui_click00");
                actionAlt(this);
                return;
            }
            // Order matters: the old selection is cleared first, then the mode changes, then this
            // item is marked selected.
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabGeneralPanelScript.SetSelectedFalse();
            MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
            MainManager.MainPlayer.PlayerBuildController.SetBuildMode(LinkedItemBuildComponent, false, null);
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.UIBuildMenuTabGeneralPanelScript.SetUIBuildSelectSlotPanelScriptSelectedTrue(LinkedItemBuildComponent);
            MainManager.UIManager.UIItemInfoPanelScript.SetNull();
            AudioKeys.Play("aui_ui_click00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(LinkedItemBuildComponent, UIManager.POSITION_BUILDMENU_NORMAL, -1f);
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }
}
