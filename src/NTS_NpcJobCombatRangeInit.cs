/// <summary>
/// The creature job init with a target id, three byte codes, two flags and an int random seed.
/// </summary>
public struct NTS_NpcJobCombatRangeInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDTarget;
	public byte Type;
	public byte JobType;
	public byte TrustActionType;
	public bool IsExecute;
	public int RandomSeed;
	public bool IsAvoidFire;
}
