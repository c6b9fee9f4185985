/*
 * Declares the weather network messages: entry updates, a weather change, a lightning strike and a
 * general weather update. Each holds a sequence ID and a payload. Serialize writes the ID first as
 * a packed unsigned integer and the payload second through the generated writer, and Deserialize
 * reads them back in the same order. The two must match, or the payload is read from the wrong
 * bytes.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_WeatherUpdateWeatherChangeEntries : NTMessageBase
{
	public int SequenzID;
	public NTS_WeatherUpdateWeatherChangeEntries NTS_WeatherUpdateWeatherChangeEntries;
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_WeatherUpdateWeatherChangeEntries_None(writer, NTS_WeatherUpdateWeatherChangeEntries);
	}
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_WeatherUpdateWeatherChangeEntries = GeneratedNetworkCode._ReadNTS_WeatherUpdateWeatherChangeEntries_None(reader);
	}
}
public class NTMS_WeatherChange : NTMessageBase
{
	public int SequenzID;
	public NTS_WeatherChange NTS_WeatherChange;
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_WeatherChange_None(writer, NTS_WeatherChange);
	}
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_WeatherChange = GeneratedNetworkCode._ReadNTS_WeatherChange_None(reader);
	}
}
public partial class NTMS_WeatherSpawnLightingStrike : NTMessageBase
{
	/// <summary>
	/// Here the payload field is declared before SequenzID, but the wire order is still ID first,
	/// as set by Serialize.
	/// </summary>
	public NTS_WeatherSpawnLightingStrike NTS_WeatherSpawnLightingStrike;
	public int SequenzID;
	/// <summary>
	/// An explicit empty constructor. Fields keep their defaults, so SequenzID is 0 and the payload
	/// is default until set.
	/// </summary>
	public NTMS_WeatherSpawnLightingStrike()
	{
	}
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_WeatherSpawnLightingStrike_None(writer, NTS_WeatherSpawnLightingStrike);
	}
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_WeatherSpawnLightingStrike = GeneratedNetworkCode._ReadNTS_WeatherSpawnLightingStrike_None(reader);
	}
}
public class NTMS_WeatherUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_WeatherUpdate NTS_WeatherUpdate;
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_WeatherUpdate_None(writer, NTS_WeatherUpdate);
	}
	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_WeatherUpdate = GeneratedNetworkCode._ReadNTS_WeatherUpdate_None(reader);
	}
}
