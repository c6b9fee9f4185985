/*
 * Serializable weather id with a start timestamp, a float transition time and a lightning strike
 * seed.
 */
using System;

[Serializable]
public struct NTS_WeatherChange
{
	public int WeatherID;

	public long TimeStampStart;

	public float TransitionTime;

	public int SeedLightingStrikeManager;
}
