/// <summary>
/// Timestamped link record with npc, component, slot index, and link and finished flags.
/// </summary>
public struct NTS_BuildComponentEntertainmentLinkNpc
{
	public long TimeStamp;

	public int NTidentityIDNpc;

	public int NTIdentityIDBuildComponent;

	public int SlotIndex;

	public bool IsLink;

	public bool IsFinished;
}
