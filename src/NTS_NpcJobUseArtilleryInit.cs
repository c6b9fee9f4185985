/// <summary>
/// The creature job init with a component id, a target NTS_TerrainBlock and a byte type.
/// </summary>
public struct NTS_NpcJobUseArtilleryInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDBuildComponent;
	public NTS_TerrainBlock TerrainBlockTarget;
	public byte Type;
}
