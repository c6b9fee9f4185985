/*
 * Serializable timestamped spawn of one item on a terrain block, with object index, rotation,
 * scale and burned flag.
 */
using System;

[Serializable]
public struct NTS_TerrainRockSpawn
{
	public long TimeStamp;

	public int NTIdentidyID;

	public int NTIdentityTerrainBlock;

	public int ItemID;

	public int ObjectIndex;

	public float Rotation;

	public float Scale;

	public bool IsBurned;
}
