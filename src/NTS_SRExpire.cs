/// <summary>
/// Holds TimeStampEnd, object and key identities, SMIDServer, SMIDClient, item and RSValue.
/// </summary>
public struct NTS_SRExpire
{
	public long TimeStampEnd;

	public int NTIdentityIDObject;

	public int NTIdentityIDObjectKey;

	public int SMIDServer;

	public int SMIDClient;

	public int ItemID;

	public int RSValue;
}
