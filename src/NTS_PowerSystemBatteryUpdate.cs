/// <summary>
/// Holds a component identity with a float CurrentPowerUnits; it is the element of batteries update
/// arrays.
/// </summary>
public struct NTS_PowerSystemBatteryUpdate
{
	public int NTIdentityIDBuildComponent;

	public float CurrentPowerUnits;
}
