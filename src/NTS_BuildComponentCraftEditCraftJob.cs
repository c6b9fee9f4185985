/*
 * Carries edited craft job settings: count, infinity flag, quality range and item infos.
 */
using UnityEngine;

public struct NTS_BuildComponentCraftEditCraftJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;

	public int Count;

	public bool IsInfinity;

	public Vector2Byte QualityRange;

	public CraftInfo.CraftItemInfo[] ItemInfos;
}
