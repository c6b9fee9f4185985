/*
 * Serializable timestamped count for one mineral resource source identity.
 */
using System;

[Serializable]
public struct NTS_TerrainMineralResourceChangeCount
{
	public long TimeStamp;

	public int NTIdentityIDTerrainMineralResourceSource;

	public int Count;
}
