/// <summary>
/// Carries a timestamped active flag, float BurnTime and integer Seed for one object.
/// </summary>
public struct NTS_SEFireControllerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public bool IsActive;

	public float BurnTime;

	public int Seed;
}
