/// <summary>
/// Holds a timestamp, a creature identity and a RandomSeed integer for melee sync.
/// </summary>
public struct NTS_CreatureJobCombatMeleeControllerSync
{
	public long TimeStamp;

	public int NTIdentityIDCreature;

	public int RandomSeed;
}
