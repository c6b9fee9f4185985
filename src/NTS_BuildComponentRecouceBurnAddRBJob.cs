/*
 * Bundles a job's IDs, count, infinity and special flags, quality range and burn item infos.
 */
using UnityEngine;

public struct NTS_BuildComponentRecouceBurnAddRBJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;

	public int CraftItemID;

	public int Count;

	public bool IsInfinity;

	public bool IsSpecial;

	public Vector2Byte QualityRange;

	public ResourceBurnInfo.BurnItemInfo[] ItemInfos;
}
