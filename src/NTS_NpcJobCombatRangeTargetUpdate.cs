/// <summary>
/// Carries a timestamped creature, target identity, byte Type and a RandomSeed integer.
/// </summary>
public struct NTS_NpcJobCombatRangeTargetUpdate
{
	public long TimeStamp;

	public int NTIdentityCreature;

	public int NTIdentityTarget;

	public byte Type;

	public int RandomSeed;
}
