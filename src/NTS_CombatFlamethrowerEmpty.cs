/// <summary>
/// Holds a single npc identity integer and nothing else.
/// </summary>
public struct NTS_CombatFlamethrowerEmpty
{
	public int NTIdentityNpc;
}
