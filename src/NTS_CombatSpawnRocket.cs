/*
 * Rocket spawn: time, npc identity, start position, direction, speed, seed and target status
 * controller.
 */
using UnityEngine;

public struct NTS_CombatSpawnRocket
{
	public long TimeStamp;
	public int NTIdentityNpc;
	public Vector3 Position;
	public Vector3 Direction;
	public float Speed;
	public int Seed;
	public int StatusControllerTarget;
}
