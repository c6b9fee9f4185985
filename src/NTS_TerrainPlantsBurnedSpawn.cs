/*
 * Serializable timestamp, initiating identity id, seed and an array of terrain block ids.
 */
using System;

[Serializable]
public struct NTS_TerrainPlantsBurnedSpawn
{
	public long TimeStamp;

	public int NTIdentiyIDInitCLIENT;

	public int Seed;

	public int[] TerrainBlockIDs;
}
