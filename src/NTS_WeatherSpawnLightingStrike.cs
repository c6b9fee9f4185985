/*
 * Holds a world position and an int seed, with no behavior.
 */
using UnityEngine;

public struct NTS_WeatherSpawnLightingStrike
{
	public Vector3 Position;
	public int Seed;
}
