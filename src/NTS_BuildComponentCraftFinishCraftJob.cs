/// <summary>
/// Pairs a timestamp and component identity with one NTS_NpcSkillSyncInfo value.
/// </summary>
public struct NTS_BuildComponentCraftFinishCraftJob
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
