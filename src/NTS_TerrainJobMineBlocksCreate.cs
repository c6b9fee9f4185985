/*
 * Serializable owner id with arrays of block identity ids, job identity ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobMineBlocksCreate
{
	public int OwnerID;

	public int[] NTIdentityIDsBlocks;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
