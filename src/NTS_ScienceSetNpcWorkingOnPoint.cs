/// <summary>
/// Carries a timestamped owner, science type, npc and table identities, IsWorking and two
/// achieved-value floats.
/// </summary>
public struct NTS_ScienceSetNpcWorkingOnPoint
{
	public long TimeStamp;

	public int OwnerID;

	public int ScienceType;

	public int NTIdentityIDNpc;

	public int NTIdentityIDTable;

	public bool IsWorking;

	public float AchievedValueProject;

	public float AchievedValueCOF;
}
