/// <summary>
/// Holds a component identity, a float CurrentRefuelLimitCount array and a bool IsEnabled array.
/// </summary>
public struct NTS_StateUpdateBuildFuelRodModule
{
	public int NTIdentityIDBuildComponent;

	public float[] CurrentRefuelLimitCount;

	public bool[] IsEnabled;
}
