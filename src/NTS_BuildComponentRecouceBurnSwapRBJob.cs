/// <summary>
/// Holds one component identity and two craft job IDs side by side.
/// </summary>
public struct NTS_BuildComponentRecouceBurnSwapRBJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID0;

	public int CraftJobID1;
}
