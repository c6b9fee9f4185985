/*
 * Serializable wrapper holding one array of weather change entries.
 */
using System;

[Serializable]
public struct NTS_WeatherUpdateWeatherChangeEntries
{
	public NTS_WeatherChangeEntry[] NTS_WeatherChangeEntries;
}
