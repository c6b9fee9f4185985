/*
 * Serializable entry marking one item id as allowed or not, plus special flag and type.
 */
using System;

[Serializable]
public struct NTS_StateUpdateTerrainZoneItemAllowed
{
	public int ItemID;

	public bool IsAllowed;

	public bool IsSpecial;

	public byte Type;
}
