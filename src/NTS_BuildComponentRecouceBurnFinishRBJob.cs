/// <summary>
/// Holds a timestamp, a component identity and one NTS_NpcSkillSyncInfo, like the craft finish.
/// </summary>
public struct NTS_BuildComponentRecouceBurnFinishRBJob
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
