/// <summary>
/// Has NTS_SMExpire's fields minus TimeStampEnd; all are integers except the byte NTCauseType.
/// </summary>
public struct NTS_SMTemporary
{
	public int NTIdentityIDObject;

	public int SMIDServer;

	public int SMIDClient;

	public int ItemID;

	public int MoodValue;

	public byte NTCauseType;

	public int NTCauseObjectID;
}
