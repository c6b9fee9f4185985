/*
 * Serializable timestamp with raining and night-time flags.
 */
using System;

[Serializable]
public struct NTS_WeatherUpdate
{
	public long TimeStamp;

	public bool IsRaining;

	public bool IsNightTime;
}
