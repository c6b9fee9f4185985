/*
 * Has the same fields as the add variant minus IsSpecial: IDs, count, infinity, quality range and
 * burn infos.
 */
using UnityEngine;

public struct NTS_BuildComponentRecouceBurnEditRBJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;

	public int CraftItemID;

	public int Count;

	public bool IsInfinity;

	public Vector2Byte QualityRange;

	public ResourceBurnInfo.BurnItemInfo[] ItemInfos;
}
