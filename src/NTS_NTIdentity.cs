/*
 * Copies the ID and OwnerID of an NTIdentity into a plain value struct.
 */
using UnityEngine;

public struct NTS_NTIdentity
{
	public int ID;
	public int OwnerID;
	public static NTS_NTIdentity ConvertFrom(NTIdentity ntIdentity)
	{
		NTS_NTIdentity nTS_NTIdentity = new NTS_NTIdentity()
		{
			ID = ntIdentity.ID,
			OwnerID = ntIdentity.OwnerID,
		};
		return nTS_NTIdentity;
	}
}
