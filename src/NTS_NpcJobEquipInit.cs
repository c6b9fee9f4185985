/// <summary>
/// The creature job init with an item collector, two byte codes and two ignore flags.
/// </summary>
public struct NTS_NpcJobEquipInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public byte Type;
	public byte JobType;
	public bool IsIgnoreOwner;
	public bool IsIgnoreBreakDown;
}
