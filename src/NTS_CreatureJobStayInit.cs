/// <summary>
/// Stay job init: npc init, four type bytes, component identity and slot.
/// </summary>
public struct NTS_CreatureJobStayInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public byte Type;
	public byte ForceType;
	public byte JobType;
	public byte CheckType;
	public int NTIdentityIDBuildComponent;
	public int SlotIndex;
}
