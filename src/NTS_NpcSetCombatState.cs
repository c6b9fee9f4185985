/// <summary>
/// Holds an npc identity, a combat state flag, a byte InvalidType and a squad flag.
/// </summary>
public struct NTS_NpcSetCombatState
{
	public int NTIdentityIDNpc;

	public bool IsInCombatState;

	public byte InvalidType;

	public bool IsSquad;
}
