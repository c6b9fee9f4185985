/// <summary>
/// Fields only: the creature job init, an item collector, pickup and target blocks, component and
/// npc ids, a job id and two byte codes.
/// </summary>
public struct NTS_NpcJobBuildClearItemsInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public int TerrainBlockPickUp;
	public int TerrainBlockTarget;
	public int NTIdentityIDBuildComponentBase;
	public int NTIdentityIDNpc;
	public int JobID;
	public byte Type;
	public byte CheckType;
}
