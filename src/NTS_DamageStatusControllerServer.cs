/// <summary>
/// Carries the timestamped current health of an object and its damage dealer identity.
/// </summary>
public struct NTS_DamageStatusControllerServer
{
	public long TimeStamp;

	public int NTIdentityIDObject;

	public float CurrentHealth;

	public int NTIdentityIDDamageDealer;
}
