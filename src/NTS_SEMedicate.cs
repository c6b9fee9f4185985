/// <summary>
/// Carries timestamped medicate and poisoning floats, a SEID and skill sync info.
/// </summary>
public struct NTS_SEMedicate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public float MedicateValue;

	public float MedicatePoisoningValue;

	public int SEID;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
