/// <summary>
/// The creature job init tagged by TYPE, whose two values are MELEE and INTERACT.
/// </summary>
public struct NTS_NpcJobCombatMeleePathUpdate
{
	public enum TYPE
	{
		MELEE,
		INTERACT
	}

	public NTS_CreatureJobNpcInit NTS_CreatureJobNpcInit;
	public TYPE Type;
}
