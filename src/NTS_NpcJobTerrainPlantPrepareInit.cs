/// <summary>
/// The creature job init paired with an NTS_PlantTerrainZoneTarget and nothing more.
/// </summary>
public struct NTS_NpcJobTerrainPlantPrepareInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_PlantTerrainZoneTarget NTS_PlantTerrainZoneTarget;
}
