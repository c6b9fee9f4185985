/// <summary>
/// Carries timestamped Type and Type2 bytes, an IsBurned flag and a float HealingFactor.
/// </summary>
public struct NTS_SERestControllerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public byte Type;

	public byte Type2;

	public bool IsBurned;

	public float HealingFactor;
}
