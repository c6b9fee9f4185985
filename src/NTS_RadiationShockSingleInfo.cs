/// <summary>
/// Holds an object identity, current health and a float OverpoweredTime value.
/// </summary>
public struct NTS_RadiationShockSingleInfo
{
	public int NTIdentityIDObject;

	public float CurrentHealth;

	public float OverpoweredTime;
}
