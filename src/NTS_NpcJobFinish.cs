/// <summary>
/// Holds three integers: SequenzID, an identity and JobFinishReasonID.
/// </summary>
public struct NTS_NpcJobFinish
{
	public int SequenzID;

	public int NTIdentityID;

	public int JobFinishReasonID;
}
