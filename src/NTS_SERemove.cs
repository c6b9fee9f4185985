/// <summary>
/// Holds a timestamp, an object identity and a SEID, three fields with nothing else.
/// </summary>
public struct NTS_SERemove
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public int SEID;
}
