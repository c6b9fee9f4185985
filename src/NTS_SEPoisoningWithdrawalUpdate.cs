/// <summary>
/// Carries a timestamped object identity, SEID and a float Value, four fields.
/// </summary>
public struct NTS_SEPoisoningWithdrawalUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public int SEID;

	public float Value;
}
