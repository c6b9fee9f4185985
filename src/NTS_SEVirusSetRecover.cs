/// <summary>
/// Holds an object identity, a SEID, and long recover start and finish timestamps.
/// </summary>
public struct NTS_SEVirusSetRecover
{
	public int NTIdentityIDObject;

	public int SEID;

	public long TimeStampRecoverStart;

	public long TimeStampRecoverFinished;
}
