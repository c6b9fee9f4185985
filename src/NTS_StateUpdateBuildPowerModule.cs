/// <summary>
/// Holds a component identity with a bool array IsOn, which is null unless assigned.
/// </summary>
public struct NTS_StateUpdateBuildPowerModule
{
	public int NTIdentityIDBuildComponent;

	public bool[] IsOn;
}
