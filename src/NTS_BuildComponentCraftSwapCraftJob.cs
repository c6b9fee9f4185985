/// <summary>
/// Names one component and two craft job IDs, CraftJobID0 and CraftJobID1.
/// </summary>
public struct NTS_BuildComponentCraftSwapCraftJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID0;

	public int CraftJobID1;
}
