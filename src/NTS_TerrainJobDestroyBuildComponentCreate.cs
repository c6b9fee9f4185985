/*
 * Serializable owner id, byte type, two material and color id pairs and an int priority, plus
 * arrays of build component ids, job ids and byte types.
 */
using System;

[Serializable]
public struct NTS_TerrainJobDestroyBuildComponentCreate
{
	public int OwnerID;

	public byte Type;

	public int MaterialID0;

	public int ColorID0;

	public int MaterialID1;

	public int ColorID1;

	public int Priority;

	public int[] NTIdentityIDsBuildComponents;

	public int[] NTIdentityIDsJobs;

	public byte[] Types;
}
