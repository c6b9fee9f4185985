using System;
using UnityEngine;

/// <summary>
/// The clothes an NPC starts with: one item id per cloth slot (-1 for none) with its three channel
/// colours, and whether the C0 garment is worn out. The save keeps the item ids and the flag only.
/// </summary>
[Serializable]
public struct NpcClothesSetInitInfo
{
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

	public SaveNpcClothesSetInitInfo Save()
	{
		return new SaveNpcClothesSetInitInfo()
		{
			ItemIDH = ItemIDH,
			ItemIDS = ItemIDS,
			ItemIDT = ItemIDT,
			ItemID0 = ItemID0,
			ItemID1 = ItemID1,
			IsC0Out = IsC0Out
		};
	}

	public static NpcClothesSetInitInfo Load(SaveNpcClothesSetInitInfo save)
	{
		return new NpcClothesSetInitInfo()
		{
			ItemIDH = save.ItemIDH,
			ItemIDS = save.ItemIDS,
			ItemIDT = save.ItemIDT,
			ItemID0 = save.ItemID0,
			ItemID1 = save.ItemID1,
			IsC0Out = save.IsC0Out
		};
	}
}
