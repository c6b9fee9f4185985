/*
 * Serializable craft job: ID, type, count or infinity flag, quality range and search position, a
 * nested craft item, and lists of forbidden items and item infos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveBuildComponentCraftJob
{
	public int ID;

	public int Type;

	public int Count;

	public bool IsInfinity;

	public Vector2Byte QualityRange;

	public byte CurrentQualitySearch;

	public SaveBuildComponentCraftItem SaveBuildComponentCraftItem = new SaveBuildComponentCraftItem();

	public List<int> ItemsForbidden = new List<int>();

	public List<CraftInfo.CraftItemInfo> ItemInfos = new List<CraftInfo.CraftItemInfo>();
}
