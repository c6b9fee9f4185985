/*
 * Serializable owner id with arrays of plant identity ids, job identity ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobCutPlantCreate
{
	public int OwnerID;

	public int[] NTIdentityIDsPlants;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
