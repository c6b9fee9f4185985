/*
 * Serializable owner id with arrays of tree identity ids, job identity ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobCutTreeCreate
{
	public int OwnerID;

	public int[] NTIdentityIDsTrees;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
