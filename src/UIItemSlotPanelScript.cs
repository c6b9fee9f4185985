/*
 * Shows an item in a slot: its icon, an optional title and an optional count or quality text whose
 * format depends on the overload. Every filling overload records Item, falls back to SetNull when
 * there is no item, and then applies the same panel color rule. IS_BORDERPX picks between two
 * palettes, and the quality texts come from ItemQualityManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemSlotPanelScript : MonoBehaviour
{
	/// <summary>
	/// When set, the panel uses the 40 and 20 panel colors; otherwise it uses the main menu button
	/// normal and disabled colors.
	/// </summary>
	public bool IS_BORDERPX;

	/// <summary>
	/// imagePanel and imageItem are used without null checks; textName and textCount may be left
	/// unassigned.
	/// </summary>
	[SerializeField] private Image imagePanel;
	[SerializeField] private Image imageItem;
	[SerializeField] private TextMeshProUGUI textCount;
	[SerializeField] private TextMeshProUGUI textName;

	public Item Item;

	public void ReInit(ItemUnitResource itemUnit)
	{
		// Item is set before the null check, and SetNull then clears it again.
		Item = itemUnit.Item;
		if (itemUnit.IsNull())
		{
			SetNull();
			return;
		}

		if (textName != null)
			textName.text = itemUnit.Item.PSIItem.Title;
		if (textCount != null)
			textCount.text = itemUnit.Count.ToString();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// Only recolors the panel; Item, texts and icon keep what they last showed.
	/// </summary>
	public void ReInitEmpty()
	{
		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
	}

	/// <summary>
	/// Shows any sprite while leaving Item and both texts unchanged.
	/// </summary>
	public void ReInitBack(Sprite sprite)
	{
		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = sprite;
	}

	/// <summary>
	/// Count text is "count/total": count 3 with a unit holding 10 shows "3/10".
	/// </summary>
	public void ReInit(ItemUnitResource itemUnit, int count)
	{
		Item = itemUnit.Item;
		if (itemUnit.IsNull())
		{
			SetNull();
			return;
		}

		if(textName != null)
			textName.text = itemUnit.Item.PSIItem.Title;

		if(textCount != null)
			textCount.text = count.ToString() + "/" + itemUnit.Count.ToString();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// The order is the reverse of ReInit(ItemUnitResource, int): a unit holding 10 with count 3
	/// shows "10/3".
	/// </summary>
	public void ReInitWithCount(ItemUnitResource itemUnit, int count)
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
			textCount.text = itemUnit.Count.ToString() + "/" + count.ToString();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
	}

	public void ReInit(ItemUnit itemUnit)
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
			textCount.text = itemUnit.Count.ToString();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
	}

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

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// "0.#" keeps at most one decimal and drops a trailing zero: 3.0 shows "3" and 1.5 shows
	/// "1.5".
	/// </summary>
	public void ReInitWithFloat(Item item, float value)
	{
		Item = item;
		if(item == null)
		{
			SetNull();
			return;
		}

		if(textName != null)
			textName.text = item.PSIItem.Title;
		if (textCount != null)
			textCount.text = value.ToString("0.#");

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	public void ReInit(Item item, int value)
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
			textCount.text = value.ToString();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// Tests only the item for null rather than calling itemUnit.IsNull(); the count text is
	/// replaced by the colored quality level.
	/// </summary>
	public void ReInitQualityColored(ItemUnitResource itemUnit, byte quality0)
	{
		Item item = itemUnit.Item;
		Item = item;
		if (item == null)
		{
			SetNull();
			return;
		}

		if (textName != null)
			textName.text = item.PSIItem.Title;
		if (textCount != null)
			textCount.text = ItemQualityManager.CreateQualityLevelStringColored(quality0);

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// Unwraps the item and defers to the Item overload, which shows the quality range quality0 to
	/// quality1.
	/// </summary>
	public void ReInitQualityRange(ItemUnitResource itemUnit, byte quality0, byte quality1)
	{
		Item item = itemUnit.Item;
		ReInitQualityRange(item, quality0, quality1);
	}

	public void ReInitQualityRange(Item item, byte quality0, byte quality1)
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
			textCount.text = ItemQualityManager.CreateQualityLevelRangeString(new Vector2Byte(quality0, quality1));

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// The count text combines the held count, the wanted count and the quality in one colored
	/// string.
	/// </summary>
	public void ReInitQualityWithCountColored(ItemUnitResource itemUnit, int isCount, int wantedCount, byte quality)
	{
		Item item = itemUnit.Item;
		Item = item;
		if (item == null)
		{
			SetNull();
			return;
		}

		if (textName != null)
			textName.text = item.PSIItem.Title;
		if (textCount != null)
			textCount.text = ItemQualityManager.CreateQualityLevelStringColoredWithItemCount(isCount, wantedCount, quality);

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	public void ReInitQualityUnkownWithColored(ItemUnitResource itemUnit)
	{
		Item item = itemUnit.Item;
		Item = item;
		if (item == null)
		{
			SetNull();
			return;
		}

		if (textName != null)
			textName.text = item.PSIItem.Title;
		if (textCount != null)
			textCount.text = ItemQualityManager.CreateQualityUnknownStringColored();

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;
		imageItem.enabled = true;
		imageItem.sprite = item.PSIItem.ItemSprite;
	}

	/// <summary>
	/// Clears Item and both texts, hides the icon and switches the panel to the dimmer color of the
	/// current palette.
	/// </summary>
	public void SetNull()
	{
		Item = null;

		if (textName != null)
			textName.text = string.Empty;
		if (textCount != null)
			textCount.text = string.Empty;

		imagePanel.color = IS_BORDERPX ? MainManager.Constants.COLOR_PANEL_DEFAULT_20 : MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
		imageItem.enabled = false;
	}
}
