/*
 * A ping's position and type, with the sending AI player id and the visible AI player ids.
 */
using UnityEngine;

public struct NTS_AIMPControlPing
{
	public Vector3 Position;
	public int AIPlayerIDThis;
	public int[] AIPlayerIDsVisible;
	public byte Type;
}
