/*
 * Shows an item icon with its count in a circular slot, or an empty background when there is no
 * item.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemSlotCirlcePanelScript : MonoBehaviour
{
    [SerializeField] public Image ImageItem;
    [SerializeField] public Image ImageBack;
    [SerializeField] public TextMeshProUGUI TextCount;

    public void ReInit(ItemUnit itemUnit, bool valid)
    {
        ReInit(itemUnit.Item, itemUnit.Count);

        // Red marks an invalid count; the overload below resets it to white so a reused slot does
        // not keep the red.
        TextCount.color = valid ? Color.white : Color.red;
    }

    public void ReInit(ItemUnit itemUnit)
    {
        ReInit(itemUnit.Item, itemUnit.Count);
		TextCount.color = Color.white;
	}

    /// <summary>
    /// A null item hides the icon and shows the placeholder background; a count of 0 leaves the
    /// text empty, so the default shows only the icon.
    /// </summary>
    public void ReInit(Item item, int count = 0)
    {
        if (item == null)
        {
            ImageItem.enabled = false;
            ImageBack.enabled = true;
            TextCount.text = string.Empty;
        }
        else
        {
            ImageItem.enabled = true;
            ImageItem.sprite = item.PSIItem.ItemSprite;
            ImageBack.enabled = false;
            TextCount.text = count == 0 ? string.Empty : count.ToString();
        }
    }
}
