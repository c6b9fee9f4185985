/*
 * Serializable burn job: ID, resource type, type, count or infinity flag, special flag, quality
 * range and burn item infos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveBuildComponentResourceBurnJob
{
	public int ID;

	public ItemFunctions.ITEM_RESOURCE_TYPE ItemResourceType;

	public int Type;

	public int Count;

	public bool IsInfinity;

	public bool IsSpecial;

	public Vector2Byte QualityRange;

	public List<ResourceBurnInfo.BurnItemInfo> ItemInfos = new List<ResourceBurnInfo.BurnItemInfo>();
}
