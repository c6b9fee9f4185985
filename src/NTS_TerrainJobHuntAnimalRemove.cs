/*
 * Serializable owner id with arrays of identity ids and byte types to remove.
 */
using System;

[Serializable]
public struct NTS_TerrainJobHuntAnimalRemove
{
	public int OwnerID;

	public int[] NTIdentityIDs;

	public byte[] Types;
}
