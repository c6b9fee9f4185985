/// <summary>
/// The creature job init and a collector, plus a component id, item and slot indices, type index,
/// quality, job id, change flag and two byte codes.
/// </summary>
public struct NTS_NpcJobTransportItemToBuildComponentInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public int NTIdentityIDBuildComponent;
	public int ItemIndex;
	public byte TypeIndex;
	public byte Quality;
	public int SlotIndex;
	public int JobID;
	public bool IsChangeJob;
	public byte Type;
	public byte CheckType;
}
