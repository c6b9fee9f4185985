/*
 * Serializable wrapper around a single zone identity id and nothing else.
 */
using System;

[Serializable]
public struct NTS_TerrainZonePlantsClearPlant
{
	public int NTIdentityIdZone;
}
