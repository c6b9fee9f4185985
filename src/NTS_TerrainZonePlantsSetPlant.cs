/*
 * Serializable timestamped assignment of one item id to one zone identity.
 */
using System;

[Serializable]
public struct NTS_TerrainZonePlantsSetPlant
{
	public long TimeStamp;

	public int NTIdentityIdZone;

	public int ItemID;
}
