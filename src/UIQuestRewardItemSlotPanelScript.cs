using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuestRewardItemSlotPanelScript : MonoBehaviour
{
	[SerializeField] public Image ImageItem = null;
	[SerializeField] TextMeshProUGUI textCount = null;

	public Item Item = null;
	public int Count = 0;
	public int Index = 0;

	/// <summary>
	/// item must not be null, since its sprite is read straight from item.PSIItem.
	/// </summary>
	public void ReInit(Item item, int count, int index)
	{
		this.Item = item;
		this.Count = count;
		this.Index = index;

		ImageItem.sprite = item.PSIItem.ItemSprite;
		textCount.text = count.ToString();
	}
}
