/// <summary>
/// Carries a timestamped object, SEID, item, body part byte, damage, three bleeding floats, recover
/// time, skill sync info and IsTarget.
/// </summary>
public struct NTS_SEInjuryAdd
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public int SEID;

	public int ItemID;

	public byte BodyPartID;

	public float Damage;

	public float BleedingDamageDirect;

	public float BleedingDamagePerMinute;

	public float BleedingTime;

	public float RecoverTime;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;

	public bool IsTarget;
}
