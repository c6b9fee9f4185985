/// <summary>
/// Carries a timestamped object identity with an array of NTS_SEPoisoning entries.
/// </summary>
public struct NTS_SEPoisoningInfos
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public NTS_SEPoisoning[] NTS_SEPoisonings;
}
