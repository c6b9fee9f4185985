/*
 * Shows one craftable item in the craft list, with its sprite and title. A left click opens the
 * job-set menu for that item. A right click opens the item info panel, except for butcher-type
 * items, which ignore it. Pointer enter and exit set isPointerIn, and UpdateSelected turns that
 * flag into the panel's hover colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIBuildComponentCraftItemPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    private CraftInfo.CraftItem craftItem;

    private bool isPointerIn;

    public void ReInit(CraftInfo.CraftItem craftItem)
    {
        this.craftItem = craftItem;

        imageItem.sprite = craftItem.ItemUnit.Item.PSIItem.ItemSprite;
        textTitle.text = craftItem.ItemUnit.Item.PSIItem.Title;

        // Applies the colour for the current hover state, so a reused row that is still under the
        // pointer stays highlighted.
        UpdateSelected();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ButtonActionJobSetMenu(craftItem);
            AudioKeys.Play("aui_ui_click00");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Right clicks on butcher crafts return early, with no info panel and no sound.
            if (craftItem.CraftType == BuildComponentCraft.CRAFT_TYPE.BUTCHER)
            {
                return;
            }

            MainManager.UIManager.UIItemInfoPanelScript.ReInit(craftItem.ItemUnit.Item, UIManager.POSITION_ITEM_MENU_CRAFT_INFO, -1f);
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }

    private void UpdateSelected()
    {
        // Hovered rows use the _50 panel colour and all other rows use _40.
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
        isPointerIn = true;

        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;

        UpdateSelected();
    }
}
