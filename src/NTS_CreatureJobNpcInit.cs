public partial struct NTS_CreatureJobNpcInit
{
	/// <summary>
	/// Network identity of the npc running the job.
	/// </summary>
	public int NTIdentityID;
	/// <summary>
	/// Network time at job init.
	/// </summary>
	public long NTTimeInit;
	public byte LastFinishReason;
	public NTS_MoveControllerInit NTS_MoveControllerInit;
	public NTS_PathNavigatorInit NTS_PathNavigatorInit;
}
