/// <summary>
/// Carries a timestamped object identity with one IsDecomposing bool flag, three fields.
/// </summary>
public struct NTS_SEDecayUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public bool IsDecomposing;
}
