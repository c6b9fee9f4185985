/// <summary>
/// The creature job init paired with a target NTS_TerrainBlock.
/// </summary>
public struct NTS_NpcJobUseArtilleryChangePosition
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_TerrainBlock TerrainBlockTarget;
}
