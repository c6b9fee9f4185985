/// <summary>
/// Holds a timestamp, an object identity and a SEID, the same layout as NTS_SERemove.
/// </summary>
public struct NTS_SESetRecover
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public int SEID;
}
