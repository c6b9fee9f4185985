/// <summary>
/// Carries a timestamped target identity and an integer Seed for one build component.
/// </summary>
public struct NTS_BuildComponentTurretSetTarget
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int NTIdentityIDTarget;

	public int Seed;
}
