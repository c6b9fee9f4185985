/*
 * Serializable owner id with arrays of animal identity ids, job identity ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobHuntAnimalCreate
{
	public int OwnerID;

	public int[] NTIdentityIDsAnimals;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
