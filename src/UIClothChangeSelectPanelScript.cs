/*
 * Drives a picker panel that chooses a clothing item, hair set or animal and a color for one of up
 * to three color channels, selected by ColorType (0, 1 or 2). ReInit, ReInitHair or ReInitAnimal
 * stores the current choice and colors, rebuilds the pooled item slots and the color palette, then
 * marks the matching slots as selected. Slot clicks and channel buttons call back into this panel.
 * The panel passes the choice on through the callbacks from SetActions, tagged with ClothesType
 * and, for colors, the active channel. lastColorsKey is shared by every palette path so that an
 * unchanged palette is not rebuilt.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public partial class UIClothChangeSelectPanelScript : MonoBehaviour
{
	private Action<PSIClothesGeneral.CLOTHES_TYPE, Color32, int> actionColor;

	[SerializeField]
	private GameObject prefabItemSlot;

	[SerializeField]
	private Transform parentItemSlots;

	[SerializeField]
	private GameObject prefabColorSlot;

	[SerializeField]
	private Transform parentColorSlots;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiSelectButtonCR;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiSelectButtonCG;

	[SerializeField]
	private UIMainSelectButtonPanelScript uiSelectButtonCB;

	[SerializeField]
	private TextMeshProUGUI textItemsTitle;

	[SerializeField]
	private TextMeshProUGUI textItemsName;

	public int ColorType;

	public ItemClothes Item;

    [NonSerialized]
    public ItemAnimal ItemAnimal;

	public Color ColorR;

	public Color ColorG;

	public Color ColorB;

	private Action<PSIClothesGeneral.CLOTHES_TYPE, ItemClothes> actionItem;

	private Action<PSIClothesGeneral.CLOTHES_TYPE, NpcHairSet> actionItemHair;

	public NpcHairSet NpcHairSet;

	public PSIClothesGeneral.CLOTHES_TYPE ClothesType = PSIClothesGeneral.CLOTHES_TYPE.SHIRT;

	private List<UIClothChangeItemSlotPanelScript> uiItemSlots = new List<UIClothChangeItemSlotPanelScript>();

	private List<UIClothChangeColorSlotPanelScript> uiColorSlots = new List<UIClothChangeColorSlotPanelScript>();

	public bool IsFirstInit = true;

	[SerializeField]
	private float sizeYMainMenu = 300f;

	[SerializeField]
	private float sizeYIngame = 700f;

	public void SetActions(Action<PSIClothesGeneral.CLOTHES_TYPE, ItemClothes> actionItem, Action<PSIClothesGeneral.CLOTHES_TYPE, NpcHairSet> actionItemHair, Action<PSIClothesGeneral.CLOTHES_TYPE, Color32, int> actionColor)
	{
		this.actionItem = actionItem;
		this.actionItemHair = actionItemHair;
		this.actionColor = actionColor;
	}

	public void Init()
	{
		// The two prefabs act as templates for cloned slots, so they are hidden to keep them out
		// of the visible lists; only the item prefab is null-checked.
		if (prefabItemSlot != null)
		{
			prefabItemSlot.gameObject.SetActive(value: false);
		}
		prefabColorSlot.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Key of the palette currently shown; an empty value means no palette has been built yet.
	/// </summary>
	private string lastColorsKey=string.Empty;
	public void ReInitColorSlotsAnimal(string colorsKey)
	{
		// Skipping an unchanged key keeps the existing slots, so channel buttons that map to the
		// same color set cost nothing.
		if (colorsKey == lastColorsKey) return;
		lastColorsKey=colorsKey;
		List<Color> animalColorsValid=GetValidAnimalColors(colorsKey);

		foreach (UIClothChangeColorSlotPanelScript item in uiColorSlots)
		{
			item.gameObject.SetActive(value: false);
		}
		for (int i = 0; i < animalColorsValid.Count; i++)
		{
			// The i-th pooled slot is reused when the pool already has one at that index;
			// otherwise a new one is created from the prefab under parentColorSlots and linked to
			// the pool list.
			UIClothChangeColorSlotPanelScript u = ((uiColorSlots.Count != i) ? uiColorSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabColorSlot, parentColorSlots, uiColorSlots));
			u.gameObject.SetActive(value: true);
			u.ReInit(this, animalColorsValid[i]);
		}
	}

/// <summary>
/// A single static list is cleared and returned by every call, so callers must finish using the
/// result before calling again.
/// </summary>
private static List<Color> animalColorsValid=new List<Color>();
	private static List<Color> GetValidAnimalColors(string colorsKey)
	{
		animalColorsValid.Clear();
		AnimalColorSet animalColorSetByKey = NpcCustomizationManager.GetAnimalColorSetByKey(colorsKey);
		// Colors and Valids are read with the same index. For example, Colors of three entries
		// with Valids false, true, false yields just the second color.
		for (int i = 0; i < animalColorSetByKey.Colors.Count; i++)
		{
			if (animalColorSetByKey.Valids[i])
			{
				animalColorsValid.Add((Color)animalColorSetByKey.Colors[i]);
			}
		}
		// When no color is marked valid, the first color is used so the palette never ends up
		// empty; this needs the set to hold at least one color.
		if (animalColorsValid.Count == 0)
		{
			animalColorsValid.Add((Color)animalColorSetByKey.Colors[0]);
		}
		return animalColorsValid;
	}
	public void ReInitAnimal(ItemAnimal item, Color32 cr, Color32 cg, Color32 cb, object linkedPanel, Vector3 position)
	{
		ItemAnimal = item;
		ColorR = cr;
		ColorG = cg;
		ColorB = cb;
		// NULL marks the animal mode; the clothing title and item-slot lists are not rebuilt here.
		ClothesType = PSIClothesGeneral.CLOTHES_TYPE.NULL;
		ReInitColorsAnimal(item);
		ReInitColorSlots(cr, cg, cb);
	}

	private void ReInitColorsAnimal(ItemAnimal item)
	{
		// Clamps the active channel to the creature's color count. For example, ColorType 2 with
		// ColorsCount 2 becomes 1; a null item resets it to 0.
		ColorType = ((item == null) ? 0 : ((ColorType >= item.PSICreatureLookInfo.ColorsCount) ? (item.PSICreatureLookInfo.ColorsCount - 1) : ColorType));
		ReInitColorSlotsDirectAnimal();
		SetCButtonSelected();
		if (item == null)
		{
			uiSelectButtonCG.gameObject.SetActive(value: false);
			uiSelectButtonCB.gameObject.SetActive(value: false);
		}
		else
		{
			// G is offered only with two or more colors and B only with three or more.
			uiSelectButtonCG.gameObject.SetActive(item.PSICreatureLookInfo.ColorsCount > 1);
			uiSelectButtonCB.gameObject.SetActive(item.PSICreatureLookInfo.ColorsCount > 2);
		}
	}

	private void ReInitColorSlotsDirectAnimal()
	{
		ReInitColorSlotsAnimal(this.ItemAnimal.PSICreatureLookInfo.AnimalColorSetKeys[ColorType]);
	}

	public void ReInitColorSlots(string colorsKey)
	{
		if (colorsKey == lastColorsKey) return;
		lastColorsKey=colorsKey;
		NpcColorSet npcColorSetByKey = NpcCustomizationManager.GetNpcColorSetByKey(colorsKey);
		foreach (UIClothChangeColorSlotPanelScript item in uiColorSlots)
		{
			item.gameObject.SetActive(value: false);
		}
		for (int i = 0; i < npcColorSetByKey.Colors.Count; i++)
		{
			UIClothChangeColorSlotPanelScript u = ((uiColorSlots.Count != i) ? uiColorSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabColorSlot, parentColorSlots, uiColorSlots));
			u.gameObject.SetActive(value: true);
			u.ReInit(this, npcColorSetByKey.Colors[i]);
		}
	}

	/// <summary>
	/// Chooses the palette for the current mode and channel. An animal uses its per-channel key,
	/// hair and an empty clothing slot use fixed default keys, and an item uses its own key for the
	/// active channel.
	/// </summary>
	private void ReInitColorSlotsDirect()
	{
		if (this.ItemAnimal != null)
		{
			ReInitColorSlotsDirectAnimal();
		}
		else if (ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR)
		{
			ReInitColorSlots("default_hair");
		}
		else if (Item == null)
		{
			ReInitColorSlots("default_clothes");
		}
		else
		{
			ReInitColorSlots(Item.PSIClothesGeneral.ColorKeys[ColorType]);
		}
	}

	public void ReInit(ItemClothes item, PSIClothesGeneral.CLOTHES_TYPE clothesType, Color32 cr, Color32 cg, Color32 cb, object linkedPanel, Vector3 position)
	{
		// The fields must be stored before ReInitColors, because ReInitColorSlotsDirect reads Item
		// and ClothesType to pick the palette.
		Item = item;
		ColorR = cr;
		ColorG = cg;
		ColorB = cb;
		ClothesType = clothesType;
		ReInitColors(item);
		ReInitItemSlots(item);
		// Runs after the palette rebuild so selection marks land on the current slots.
		ReInitColorSlots(cr, cg, cb);
		// Only these four types set a title; any other type leaves the previous title text in
		// place.
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT)
		{
			textItemsTitle.text = LanguageManager.GetEntry("item_clothes_type_coat_title");
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT)
		{
			textItemsTitle.text = LanguageManager.GetEntry("item_clothes_type_shirt_title");
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD)
		{
			textItemsTitle.text = LanguageManager.GetEntry("item_clothes_type_head_title");
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL)
		{
			textItemsTitle.text = LanguageManager.GetEntry("item_clothes_type_special_title");
		}
		textItemsName.text = ((item == null) ? string.Empty : item.PSIItem.Title);
	}

	private void ReInitColors(ItemClothes item)
	{
		// Same clamping as the animal path, but using the clothing item's color count.
		ColorType = ((item == null) ? 0 : ((ColorType >= item.PSIClothesGeneral.ColorsCount) ? (item.PSIClothesGeneral.ColorsCount - 1) : ColorType));
		ReInitColorSlotsDirect();
		SetCButtonSelected();
		if (item == null)
		{
			uiSelectButtonCG.gameObject.SetActive(value: false);
			uiSelectButtonCB.gameObject.SetActive(value: false);
		}
		else
		{
			uiSelectButtonCG.gameObject.SetActive(item.PSIClothesGeneral.ColorsCount > 1);
			uiSelectButtonCB.gameObject.SetActive(item.PSIClothesGeneral.ColorsCount > 2);
		}
	}

	private void ReInitItemSlots(ItemClothes item)
	{
		List<Item> clothesItemListSL = ItemDataBase.GetClothesItemListSL(ClothesType);
		// Every type except SHIRT gets a null entry in front, offered as the "nothing worn"
		// choice; this entry is selected when item is null.
		if (ClothesType != PSIClothesGeneral.CLOTHES_TYPE.SHIRT)
		{
			clothesItemListSL.Insert(0, null);
		}
		SetAlUIItemSlotsActiveFalse();
		SetAlUIItemSlotsSelectedFalse();
		for (int i = 0; i < clothesItemListSL.Count; i++)
		{
			UIClothChangeItemSlotPanelScript u = ((uiItemSlots.Count != i) ? uiItemSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabItemSlot, parentItemSlots, uiItemSlots));
			u.gameObject.SetActive(value: true);
			u.ReInit(this, (ItemClothes)(object)clothesItemListSL[i]);
			// Selection compares by reference, so only the exact passed instance is marked.
			u.SetSelected((object)clothesItemListSL[i] == item);
		}
	}

	public void ReInitHair(NpcHairSet npcHairSet, Creature.GENDER gender, PSIClothesGeneral.CLOTHES_TYPE clothesType, Color32 cr, Color32 cg, Color32 cb, object linkedPanel, Vector3 position)
	{
		NpcHairSet = npcHairSet;
		ColorR = cr;
		ColorG = cg;
		ColorB = cb;
		ClothesType = clothesType;
		ReInitHair(npcHairSet);
		ReInitItemSlotsHair(npcHairSet, gender);
		ReInitColorSlots(cr, cg, cb);
		textItemsTitle.text = LanguageManager.GetEntry("item_clothes_type_hair_title");
		textItemsName.text = ((npcHairSet == null) ? string.Empty : npcHairSet.Title);
	}

	private void ReInitHair(NpcHairSet npcHairSet)
	{
		// Hair has a single color channel, so the active channel is always reset to R and the G
		// and B buttons are hidden.
		ColorType = 0;
		ReInitColorSlotsDirect();
		SetCButtonSelected();
		uiSelectButtonCG.gameObject.SetActive(value: false);
		uiSelectButtonCB.gameObject.SetActive(value: false);
	}

	private void ReInitItemSlotsHair(NpcHairSet npcHairSet, Creature.GENDER gender)
	{
		List<NpcHairSet> list = ((gender == Creature.GENDER.FEMALE) ? NpcCustomizationManager.NpcHairSetsFemale : NpcCustomizationManager.NpcHairSetsMale);
		SetAlUIItemSlotsActiveFalse();
		SetAlUIItemSlotsSelectedFalse();
		for (int i = 0; i < list.Count; i++)
		{
			UIClothChangeItemSlotPanelScript u = ((uiItemSlots.Count != i) ? uiItemSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabItemSlot, parentItemSlots, uiItemSlots));
			u.gameObject.SetActive(value: true);
			u.ReInit(this, list[i]);
			// Hair sets are matched by ID rather than by reference.
			u.SetSelected(npcHairSet.ID == list[i].ID);
		}
	}

	private void SetAlUIItemSlotsActiveFalse()
	{
		foreach (UIClothChangeItemSlotPanelScript uiItemSlot in uiItemSlots)
		{
			uiItemSlot.gameObject.SetActive(value: false);
		}
	}

	private void SetAlUIItemSlotsSelectedFalse()
	{
		foreach (UIClothChangeItemSlotPanelScript uiItemSlot in uiItemSlots)
		{
			uiItemSlot.SetSelected(isSelected: false);
		}
	}

	/// <summary>
	/// Clears all color marks, then marks every slot whose color equals the stored color of the
	/// active channel; several equal slots can all end up marked.
	/// </summary>
	private void ReInitColorSlots(Color32 cr, Color32 cg, Color32 cb)
	{
		SetAlUIColorSlotsSelectedFalse();
		foreach (UIClothChangeColorSlotPanelScript uiColorSlot in uiColorSlots)
		{
			if (ColorType == 0 && Tools.CompColor32(cr, uiColorSlot.Color32))
			{
				uiColorSlot.SetSelected(isSelected: true);
			}
			if (ColorType == 1 && Tools.CompColor32(cg, uiColorSlot.Color32))
			{
				uiColorSlot.SetSelected(isSelected: true);
			}
			if (ColorType == 2 && Tools.CompColor32(cb, uiColorSlot.Color32))
			{
				uiColorSlot.SetSelected(isSelected: true);
			}
		}
	}

	private void SetAlUIColorSlotsSelectedFalse()
	{
		foreach (UIClothChangeColorSlotPanelScript uiColorSlot in uiColorSlots)
		{
			uiColorSlot.SetSelected(isSelected: false);
		}
	}

	public void ButtonActionItemSlot(UIClothChangeItemSlotPanelScript u, ItemClothes item)
	{
		// The click sound plays only when a callback is registered, so an unconfigured panel stays
		// silent.
		if (actionItem != null)
		{
			actionItem(ClothesType, item);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	public void ButtonActionItemSlot(UIClothChangeItemSlotPanelScript u, NpcHairSet npcHairSet)
	{
		if (actionItemHair != null)
		{
			actionItemHair(ClothesType, npcHairSet);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	public void ButtonActionColorSlot(UIClothChangeColorSlotPanelScript u, Color32 color)
	{
		if (actionColor != null)
		{
			// Reports the picked color together with the active channel so the receiver knows
			// which of the three colors to replace.
			actionColor(ClothesType, color, ColorType);
			AudioKeys.Play("aui_ui_click00");
		}
	}

	private void SetAllButtonsSelectedFalse()
	{
		uiSelectButtonCR.SetSelected(isSelected: false);
		uiSelectButtonCG.SetSelected(isSelected: false);
		uiSelectButtonCB.SetSelected(isSelected: false);
	}

	private void SetCButtonSelected()
	{
		// Highlights only the button of the active channel.
		SetAllButtonsSelectedFalse();
		uiSelectButtonCR.SetSelected(ColorType == 0);
		uiSelectButtonCG.SetSelected(ColorType == 1);
		uiSelectButtonCB.SetSelected(ColorType == 2);
	}

	public void ButtonActionCR()
	{
		// Switching channels rebuilds the palette, since each channel can have its own color key.
		// The selection is then restored from the colors stored at the last ReInit.
		ColorType = 0;
		SetCButtonSelected();
		ReInitColorSlotsDirect();
		ReInitColorSlots(ColorR, ColorG, ColorB);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCG()
	{
		ColorType = 1;
		SetCButtonSelected();
		ReInitColorSlotsDirect();
		ReInitColorSlots(ColorR, ColorG, ColorB);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCB()
	{
		ColorType = 2;
		SetCButtonSelected();
		ReInitColorSlotsDirect();
		ReInitColorSlots(ColorR, ColorG, ColorB);
		AudioKeys.Play("aui_ui_click00");
	}
}
