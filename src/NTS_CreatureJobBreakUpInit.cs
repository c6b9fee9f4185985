/// <summary>
/// A break-up job init: the shared npc job init plus a type byte.
/// </summary>
public struct NTS_CreatureJobBreakUpInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public byte Type;
}
