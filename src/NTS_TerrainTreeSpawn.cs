/*
 * Serializable timestamped spawn of one item on a terrain block, with object index, an int grow
 * stage, rotation, scale and burned flag.
 */
using System;

[Serializable]
public struct NTS_TerrainTreeSpawn
{
	public long TimeStamp;

	public int NTIdentidyID;

	public int NTIdentityTerrainBlock;

	public int ItemID;

	public int ObjectIndex;

	public int GrowStage;

	public float Rotation;

	public float Scale;

	public bool IsBurned;
}
