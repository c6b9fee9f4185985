/// <summary>
/// Carries a timestamped npc identity with a byte skill Type and a byte Level.
/// </summary>
public struct NTS_NpcSkillLevelSync
{
	public long TimeStamp;

	public int NTIdentityIDNpc;

	public byte Type;

	public byte Level;
}
