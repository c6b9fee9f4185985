/// <summary>
/// The creature job init paired with a terrain plant id and a terrain job id.
/// </summary>
public struct NTS_NpcJobTerrainPlantHarvestInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDTerrainPlant;
	public int NTIdentityIDTerrainJob;
}
