/*
 * A player's movement: client id, position and rotation.
 */
using UnityEngine;

public partial struct NTS_NTPlayerMovement
{
	public int ClientID;
	public Vector3 Position;
	public Quaternion Rotation;
}
