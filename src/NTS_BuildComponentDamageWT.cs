/// <summary>
/// Holds an object identity with two floats, current health and fire damage.
/// </summary>
public struct NTS_BuildComponentDamageWT
{
	public int NTIdentityIDObject;

	public float CurrentHealth;

	public float FireDamage;
}
