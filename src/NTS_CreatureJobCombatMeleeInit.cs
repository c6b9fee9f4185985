/// <summary>
/// Melee combat job init: shared npc init, target identity, type bytes, combat flag and seed.
/// </summary>
public struct NTS_CreatureJobCombatMeleeInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDTarget;
	public byte Type;
	public byte JobType;
	public byte TrustActionType;
	public bool IsInCombat;
	public int RandomSeed;
}
