/// <summary>
/// Carries a timestamped owner, field, type, IsValid, COF and an NTS_NpcSkillSyncInfo array.
/// </summary>
public struct NTS_ScienceAddSciencePoint
{
	public long TimeStamp;

	public int OwnerID;

	public int ScienceFieldID;

	public int ScienceType;

	public bool IsValid;

	public float COF;

	public NTS_NpcSkillSyncInfo[] NTS_NpcSkillSyncInfos;
}
