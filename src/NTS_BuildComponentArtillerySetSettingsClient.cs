/*
 * Artillery settings from a client: component identity and hit position, without a timestamp.
 */
using UnityEngine;

public struct NTS_BuildComponentArtillerySetSettingsClient
{
	public int NTIdentityIDBuildComponent;
	public Vector3 HitPosition;
}
