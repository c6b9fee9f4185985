/// <summary>
/// Artillery projectile spawn: launching component identity, time, seed, accuracy and flight path.
/// </summary>
public struct NTS_CombatSpawnArtilleryProjectile
{
	public int NTIdentityBuildComponent;
	public long TimeStamp;
	public int Seed;
	public float Accuracy;
	public TFlightPath.NTS_FlightPath NTS_FlightPath;
}
