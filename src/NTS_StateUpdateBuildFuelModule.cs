/// <summary>
/// Holds a component identity with CurrentMaxFillCount and CurrentRefuelLimitCount integer arrays.
/// </summary>
public struct NTS_StateUpdateBuildFuelModule
{
	public int NTIdentityIDBuildComponent;

	public int[] CurrentMaxFillCount;

	public int[] CurrentRefuelLimitCount;
}
