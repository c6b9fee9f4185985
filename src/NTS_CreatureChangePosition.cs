/// <summary>
/// Holds a timestamp, a creature identity and the terrain block identity it refers to.
/// </summary>
public struct NTS_CreatureChangePosition
{
	public long TimeStamp;

	public int NTIdentityIDCreature;

	public int NTIdentityIDTerrainBlock;
}
