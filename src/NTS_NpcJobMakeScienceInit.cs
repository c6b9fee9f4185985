/// <summary>
/// The creature job init, a science component id and a continue-job flag.
/// </summary>
public struct NTS_NpcJobMakeScienceInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDBuildComponentScience;
	public bool IsContinueJob;
}
