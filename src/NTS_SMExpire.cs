/// <summary>
/// Holds TimeStampEnd, object, SMIDServer, SMIDClient, item, MoodValue, and the cause type and
/// cause object.
/// </summary>
public struct NTS_SMExpire
{
	public long TimeStampEnd;

	public int NTIdentityIDObject;

	public int SMIDServer;

	public int SMIDClient;

	public int ItemID;

	public int MoodValue;

	public byte NTCauseType;

	public int NTCauseObjectID;
}
