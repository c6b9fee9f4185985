/*
 * Server form of the artillery settings, adding a TimeStamp to the component identity and hit
 * position.
 */
using UnityEngine;

public struct NTS_BuildComponentArtillerySetSettingsServer
{
	public long TimeStamp;
	public int NTIdentityIDBuildComponent;
	public Vector3 HitPosition;
}
