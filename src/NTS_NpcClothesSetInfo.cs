/*
 * Flat network form of an npc's clothing: five slots (H, S, T, 0, 1), each an item id with three
 * Color32 values, plus the IsC0Out flag. It is filled either from the wanted values of a live
 * NpcLookController or from an NpcClothesSetInitInfo, and ConvertTo turns it back into an
 * NpcClothesSetInitInfo. The two init-info conversions copy every field one to one, so a value
 * read from an init info and converted back comes out equal.
 */
using UnityEngine;

public struct NTS_NpcClothesSetInfo
{
	/// <summary>
	/// Item ids are -1 where a look slot held no item (see GetItemID); the init-info conversions
	/// pass ids through unchanged.
	/// </summary>
	public int ItemIDH;
	public Color32 ColorHR;
	public Color32 ColorHG;
	public Color32 ColorHB;
	public int ItemIDS;
	public Color32 ColorSR;
	public Color32 ColorSG;
	public Color32 ColorSB;
	public int ItemIDT;
	public Color32 ColorTR;
	public Color32 ColorTG;
	public Color32 ColorTB;
	public int ItemID0;
	public Color32 Color0R;
	public Color32 Color0G;
	public Color32 Color0B;
	public int ItemID1;
	public Color32 Color1R;
	public Color32 Color1G;
	public Color32 Color1B;
	public bool IsC0Out;

	// The look the npc wants (not yet committed), as sent with a clothes change.
	public static NTS_NpcClothesSetInfo ConvertFrom(NpcLookController look)
	{
		// Reads only WantValue, so a change still pending on the look controller is what gets
		// sent, not the look currently shown.
		return new NTS_NpcClothesSetInfo()
		{
			ItemIDH = GetItemID(look.ClothesLookSlotH.WantItemClothes.WantValue),
			ColorHR = look.ClothesLookSlotH.WantColorR.WantValue,
			ColorHG = look.ClothesLookSlotH.WantColorG.WantValue,
			ColorHB = look.ClothesLookSlotH.WantColorB.WantValue,
			ItemIDS = GetItemID(look.ClothesLookSlotS.WantItemClothes.WantValue),
			ColorSR = look.ClothesLookSlotS.WantColorR.WantValue,
			ColorSG = look.ClothesLookSlotS.WantColorG.WantValue,
			ColorSB = look.ClothesLookSlotS.WantColorB.WantValue,
			ItemIDT = GetItemID(look.ClothesLookSlotT.WantItemClothes.WantValue),
			ColorTR = look.ClothesLookSlotT.WantColorR.WantValue,
			ColorTG = look.ClothesLookSlotT.WantColorG.WantValue,
			ColorTB = look.ClothesLookSlotT.WantColorB.WantValue,
			ItemID0 = GetItemID(look.ClothesLookSlot0.WantItemClothes.WantValue),
			Color0R = look.ClothesLookSlot0.WantColorR.WantValue,
			Color0G = look.ClothesLookSlot0.WantColorG.WantValue,
			Color0B = look.ClothesLookSlot0.WantColorB.WantValue,
			ItemID1 = GetItemID(look.ClothesLookSlot1.WantItemClothes.WantValue),
			Color1R = look.ClothesLookSlot1.WantColorR.WantValue,
			Color1G = look.ClothesLookSlot1.WantColorG.WantValue,
			Color1B = look.ClothesLookSlot1.WantColorB.WantValue,
			IsC0Out = look.WantBoolIsC0Out.WantValue
		};
	}

	/// <summary>
	/// The init info and the network form share field names and order, so adding a clothes field
	/// means editing both structs, this method and ConvertTo together.
	/// </summary>
	public static NTS_NpcClothesSetInfo ConvertFrom(NpcClothesSetInitInfo info)
	{
		return new NTS_NpcClothesSetInfo()
		{
			ItemIDH = info.ItemIDH,
			ColorHR = info.ColorHR,
			ColorHG = info.ColorHG,
			ColorHB = info.ColorHB,
			ItemIDS = info.ItemIDS,
			ColorSR = info.ColorSR,
			ColorSG = info.ColorSG,
			ColorSB = info.ColorSB,
			ItemIDT = info.ItemIDT,
			ColorTR = info.ColorTR,
			ColorTG = info.ColorTG,
			ColorTB = info.ColorTB,
			ItemID0 = info.ItemID0,
			Color0R = info.Color0R,
			Color0G = info.Color0G,
			Color0B = info.Color0B,
			ItemID1 = info.ItemID1,
			Color1R = info.Color1R,
			Color1G = info.Color1G,
			Color1B = info.Color1B,
			IsC0Out = info.IsC0Out
		};
	}

	/// <summary>
	/// Inverse of the init-info ConvertFrom, field for field.
	/// </summary>
	public static NpcClothesSetInitInfo ConvertTo(NTS_NpcClothesSetInfo info)
	{
		return new NpcClothesSetInitInfo()
		{
			ItemIDH = info.ItemIDH,
			ColorHR = info.ColorHR,
			ColorHG = info.ColorHG,
			ColorHB = info.ColorHB,
			ItemIDS = info.ItemIDS,
			ColorSR = info.ColorSR,
			ColorSG = info.ColorSG,
			ColorSB = info.ColorSB,
			ItemIDT = info.ItemIDT,
			ColorTR = info.ColorTR,
			ColorTG = info.ColorTG,
			ColorTB = info.ColorTB,
			ItemID0 = info.ItemID0,
			Color0R = info.Color0R,
			Color0G = info.Color0G,
			Color0B = info.Color0B,
			ItemID1 = info.ItemID1,
			Color1R = info.Color1R,
			Color1G = info.Color1G,
			Color1B = info.Color1B,
			IsC0Out = info.IsC0Out
		};
	}

	/// <summary>
	/// Maps a missing item to -1 instead of dereferencing null; for example, null gives -1 and an
	/// item whose PSIItem.ID is 12 gives 12.
	/// </summary>
	private static int GetItemID(Item item)
	{
		return item == null ? -1 : item.PSIItem.ID;
	}
}
