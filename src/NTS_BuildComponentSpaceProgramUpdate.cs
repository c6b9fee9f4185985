/// <summary>
/// Carries a timestamped integer State with an NTS_NpcSkillSyncInfo for one component.
/// </summary>
public struct NTS_BuildComponentSpaceProgramUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int State;

	public NTS_NpcSkillSyncInfo NTS_NpcSkillSyncInfo;
}
