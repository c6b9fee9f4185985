/*
 * Serializable owner id and byte type, with arrays of identity ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobDestroyBuildComponentRemove
{
	public int OwnerID;

	public byte Type;

	public int[] NTIdentityIDs;

	public byte[] Types;
}
