/*
 * Serializable zone identity with a Vector2Byte weapon quality range and an array of per-item
 * allowed entries.
 */
using System;

[Serializable]
public struct NTS_StateUpdateTerrainZoneItemsAllowed
{
	public int NTIdentityID;

	public Vector2Byte QualiltyRangeWeapons;

	public NTS_StateUpdateTerrainZoneItemAllowed[] NTS_StateUpdateTerrainZoneItemAllowed;
}
