/*
 * A simpler item display with an icon, an optional title, an optional count and an optional panel
 * color; a missing item falls back to SetNull.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemUnitPanelScript : MonoBehaviour
{
    /// <summary>
    /// Only imageItem is required; the panel and both texts are null-checked.
    /// </summary>
    [SerializeField] private Image imagePanel;
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private TextMeshProUGUI textName;

    public Item Item;

    /// <summary>
    /// Forwards to the Item overload, which checks only the item for null and shows the unit's
    /// count on its own.
    /// </summary>
    public void ReInit(ItemUnit itemUnit)
    {
        Item = itemUnit.Item;
        ReInit(itemUnit.Item, itemUnit.Count);
    }

    /// <summary>
    /// Count text is "count/total": 2 with a unit holding 5 shows "2/5".
    /// </summary>
    public void ReInit(ItemUnit itemUnit, int count)
    {
        Item = itemUnit.Item;
        if (itemUnit.IsNull())
        {
            SetNull();
            return;
        }

        if (textName != null)
            textName.text = itemUnit.Item.PSIItem.Title;
        if (textCount != null)
            textCount.text = count.ToString() + "/" + itemUnit.Count.ToString();

        if (imagePanel != null)
            imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;

        imageItem.enabled = true;
        imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
    }

    public void ReInit(Item item, int count)
    {
        Item = item;

        if (item == null)
        {
            SetNull();
            return;
        }

        if (textName != null)
            textName.text = item.PSIItem.Title;
        if (textCount != null)
            textCount.text = count.ToString();

        if (imagePanel != null)
            imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;

        imageItem.enabled = true;
        imageItem.sprite = item.PSIItem.ItemSprite;
    }

    /// <summary>
    /// Clears the texts, hides the icon and gives the panel the disabled button color.
    /// </summary>
    public void SetNull()
    {
        Item = null;

        if (textName != null)
            textName.text = string.Empty;
        if (textCount != null)
            textCount.text = string.Empty;

        if (imagePanel != null)
            imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;

        imageItem.enabled = false;
    }
}
