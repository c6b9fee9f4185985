/*
 * Item ids of an NPC's starting clothes in five slots, plus one flag.
 */
using System;

[Serializable]
public class SaveNpcClothesSetInitInfo
{
	public int ItemIDH;
	public int ItemIDS;
	public int ItemIDT;
	public int ItemID0;
	public int ItemID1;
	public bool IsC0Out;
}
