/*
 * Network payload of a projectile stay: time, item id, position and rotation.
 */
using UnityEngine;

public struct NTS_CombatPOProjectileStay
{
	public long TimeStamp;
	public int ItemID;
	public Vector3 Position;
	public Quaternion Rotation;
}
