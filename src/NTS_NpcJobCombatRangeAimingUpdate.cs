/// <summary>
/// Carries a timestamped aiming flag and RandomSeed for one creature identity.
/// </summary>
public struct NTS_NpcJobCombatRangeAimingUpdate
{
	public long TimeStamp;

	public int NTIdentityCreature;

	public bool IsAiming;

	public int RandomSeed;
}
