/*
 * Explosion spawn data: time, position, effect id, fire spread settings and explosion info.
 */
using UnityEngine;

public struct NTS_CombatSpawnExplosion
{
	public long TimeStamp;
	public Vector3 Position;
	public int ExplosionEffectID;
	public float FireSpawnRange;
	public Vector2 FirePower;
	public float FireIgniteTime;
	public NTS_ExplosionInfo NTS_ExplosionInfo;
}
