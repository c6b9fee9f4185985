using UnityEngine;

public struct NTS_AIEventLightingStrike
{
	public long TimeStamp;
	public int Seed;
	public Vector3 Position;
	public int EventID;
	public byte Type;
	public NTS_AIEventBuildComponentElectricalDamageInfo[] NTS_AIEventBuildComponentElectricalDamageInfos;
	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
}
