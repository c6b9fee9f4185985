/// <summary>
/// Holds a component identity, a food item ID, and RefillCount and MaxCount integers.
/// </summary>
public struct NTS_StateUpdateBuildComponentFeeder
{
	public int NTIdentityIDBuildComponent;

	public int ItemFoodID;

	public int RefillCount;

	public int MaxCount;
}
