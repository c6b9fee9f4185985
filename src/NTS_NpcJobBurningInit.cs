/// <summary>
/// Holds only an NTS_CreatureJobNpcInit, with no other field or behavior.
/// </summary>
public struct NTS_NpcJobBurningInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
}
