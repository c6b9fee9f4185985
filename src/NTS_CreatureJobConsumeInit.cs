/// <summary>
/// Consume job init: shared npc init, item collector, type bytes, component identity, slot and
/// units in use.
/// </summary>
public struct NTS_CreatureJobConsumeInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public byte Type;
	public byte JobType;
	public byte CheckType;
	public byte TrustActionType;
	public int NTIdentityIDBuildComponent;
	public int SlotIndex;
	public int UnitsInUse;
}
