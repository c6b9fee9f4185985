/*
 * Volcano chunk spawn: time, position, direction, speed, key, type, seed, event id and controller
 * id.
 */
using UnityEngine;

public struct NTS_EnvironmentSpawnVolcanoChunk
{
	public long TimeStamp;
	public Vector3 Position;
	public Vector3 Direction;
	public string Key;
	public byte Type;
	public float Speed;
	public int EVEventID;
	public int EVControllerID;
	public int Seed;
}
