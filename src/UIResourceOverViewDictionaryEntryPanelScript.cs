/*
 * Runs one cell of the resource overview: it shows an item's sprite and count, and on hover fills
 * the shared tooltip panel. ReInit assigns the item and count. Hovering positions the tooltip at
 * this cell and, for upgradable resources, lists counts per quality level; leaving clears the
 * tooltip.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIResourceOverViewDictionaryEntryPanelScript : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
	[SerializeField]
	public RectTransform rectTransform;
	[SerializeField]
	Image imageItem;
	[SerializeField]
	GameObject goBackColor;
	[SerializeField]
	TextMeshProUGUI textCount;
	[SerializeField]
	public UIToolTipTrigger uiToolTipTrigger=new UIToolTipTrigger();

	public Item item;
	public int count = 0;
	int lastCount = -1;

	bool isPointerIn = false;


	public void ReInit(Item item,int count)
	{
		this.item = item;
		this.count = count;

		imageItem.sprite = item.PSIItem.ItemSprite;

		// The sprite is set on every call, but the text is rebuilt only when the count differs;
		// lastCount starts at -1, so the first call always writes, and the check compares the
		// count only, not the item.
		if (lastCount == count)
		{
			return;
		}

		lastCount = count;

		textCount.text = item.IsCurrency() ? AITradeManager.ConvertToCurrencyStringResourceOverview(count) :
			count.ToString();
	}

	public void SetGOBackColor(bool isBackColor)
	{
		goBackColor.SetActive(isBackColor);
	}

	#region pointer event

	public void OnPointerEnter(PointerEventData eventData)
	{
		isPointerIn = true;

		MainManager.UIManager.UIToolTipPanelScript.SetAtPosition(rectTransform,uiToolTipTrigger.OffSet);

		// Stock at quality 0 alone shows just the title and total; otherwise each quality level
		// adds one line to both columns, so two levels give three lines on each side.
		if (item is ItemResource && ((ItemResource)item).PSIUpgrade.IsUpgrade)
		{
			ItemQualityManager.ItemQualityZoneContent qualityZoneContent = ItemQualityManager.CreateItemQualityZoneContentStatic(item, NTSettings.MAIN_OWNER_ID);
			if (qualityZoneContent.IsOnlyQuality0())
			{
				MainManager.UIManager.UIToolTipPanelScript.ReInit(UIToolTipPanelScript.PANEL_MODE.ALPHA_SINGLE, item.PSIItem.Title,
					 count.ToString(),uiToolTipTrigger.MinSizeX);
			}
			else
			{
				string leftText = item.PSIItem.Title;
				string rightText = count.ToString();
				foreach (var itemQualityZoneInfo in qualityZoneContent.ItemQualityZoneInfos)
				{
					leftText += "\n" + ItemQualityManager.CreateQualityLevelStringColored(itemQualityZoneInfo.Quality);
					rightText += $"\n{itemQualityZoneInfo.Count}";

				}
				MainManager.UIManager.UIToolTipPanelScript.ReInit(UIToolTipPanelScript.PANEL_MODE.ALPHA_SINGLE, leftText,
					 rightText, uiToolTipTrigger.MinSizeX);
			}
		}
		else
		{
			// The tooltip uses ConvertToCurrencyString, while the cell text uses the
			// ResourceOverview variant.
			MainManager.UIManager.UIToolTipPanelScript.ReInit(UIToolTipPanelScript.PANEL_MODE.ALPHA_SINGLE, item.PSIItem.Title,
				   item.IsCurrency()? AITradeManager.ConvertToCurrencyString(count):
				   count.ToString(), uiToolTipTrigger.MinSizeX);
		}

	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isPointerIn = false;

		MainManager.UIManager.UIToolTipPanelScript.ReInitNull();
	}
	#endregion
}
