/// <summary>
/// Carries a timestamped identity, spelled NTIdentidyID, with one NTS_NpcSkillSyncInfo value.
/// </summary>
public struct NTS_RepairBuildComponent
{
	public long TimeStamp;

	public int NTIdentidyID;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
