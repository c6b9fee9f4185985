/*
 * Serializable owner id and byte type, with arrays of build component ids, job ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobReplaceBuildComponentCreate
{
	public int OwnerID;

	public byte Type;

	public int[] NTIdentityIDsBuildComponents;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
