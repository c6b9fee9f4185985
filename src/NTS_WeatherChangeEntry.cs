/*
 * Serializable weather item id with long start and end timestamps.
 */
using System;

[Serializable]
public struct NTS_WeatherChangeEntry
{
	public int WeatherItemID;

	public long TimeStampStart;

	public long TimeStampEnd;
}
