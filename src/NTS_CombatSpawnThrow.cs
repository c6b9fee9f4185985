/// <summary>
/// Throw spawn: npc identity, time, seed, accuracy and flight path.
/// </summary>
public struct NTS_CombatSpawnThrow
{
	public long TimeStamp;
	public int NTIdentityNpc;
	public int Seed;
	public float Accuracy;
	public TFlightPath.NTS_FlightPath NTS_FlightPath;
}
