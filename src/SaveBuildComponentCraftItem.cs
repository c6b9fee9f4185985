/*
 * Serializable craft item state: type, skill, progress time, one item unit and three lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentCraftItem
{
	public BuildComponentCraft.CRAFT_TYPE CraftType;

	public int SkillValue;

	public float ProgressTime;

	/// <summary>
	/// Starts null on a new instance, unlike the three lists below.
	/// </summary>
	public SaveItemUnitResource ItemUnit;

	public List<SaveItemUnitResource> ItemUnitsCraft = new List<SaveItemUnitResource>();

	public List<SaveItemUnitResource> ItemUnitsDismantle = new List<SaveItemUnitResource>();

	public List<CraftInfo.CraftItemInfo> ItemInfos = new List<CraftInfo.CraftItemInfo>();
}
