/*
 * Serializable owner id with an identity id array and a byte array named Typed.
 */
using System;

[Serializable]
public struct NTS_TerrainJobReplaceBuildComponentRemove
{
	public int OwnerID;

	public int[] NTIdentityIDs;

	public byte[] Typed;
}
