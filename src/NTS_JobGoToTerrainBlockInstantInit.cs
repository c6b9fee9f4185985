/// <summary>
/// Holds a creature identity and an integer TerrainBlockAfterDestroyed, two public fields.
/// </summary>
public struct NTS_JobGoToTerrainBlockInstantInit
{
	public int NTIdentityIDCreature;

	public int TerrainBlockAfterDestroyed;
}
