/*
 * Network payload of an AIEventLightingStrike: time, seed, position, event id and type, plus the
 * electrical damage it did to build components and the resulting power system changes.
 */
using UnityEngine;

public struct NTS_AIEventLightingStrike
{
	public long TimeStamp;
	public int Seed;
	public Vector3 Position;
	public int EventID;
	/// <summary>
	/// Holds an AIEventLightingStrike.TYPE narrowed to a byte by Default.
	/// </summary>
	public byte Type;
	public NTS_AIEventBuildComponentElectricalDamageInfo[] NTS_AIEventBuildComponentElectricalDamageInfos;
	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

	// A strike with no damaged components and no power changes; callers add those afterwards.
	public static NTS_AIEventLightingStrike Default(int eventID, AIEventLightingStrike.TYPE type, long timeStamp, Vector3 position, int seed)
	{
		return new NTS_AIEventLightingStrike
		{
			TimeStamp = timeStamp,
			Seed = seed,
			Position = position,
			EventID = eventID,
			Type = (byte)type,
			NTS_AIEventBuildComponentElectricalDamageInfos = new NTS_AIEventBuildComponentElectricalDamageInfo[0],
			NTS_PowerSystemStateChanges = NTS_PowerSystemStateChanges.Null()
		};
	}
}
