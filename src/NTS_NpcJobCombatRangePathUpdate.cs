/// <summary>
/// Wraps a single NTS_CreatureJobNpcInit, with no further fields or behavior.
/// </summary>
public struct NTS_NpcJobCombatRangePathUpdate
{
	public NTS_CreatureJobNpcInit NTS_CreatureJobNpcInit;
}
