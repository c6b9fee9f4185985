/// <summary>
/// Carries a timestamped int array of identities with one shared NTS_NpcSkillSyncInfo.
/// </summary>
public struct NTS_DestroyByNTIdentidyIDWithNpcSkill
{
	public long TimeStamp;

	public int[] NTIdentidyIDs;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
