/// <summary>
/// Holds one component identity and one craft job ID as public fields.
/// </summary>
public struct NTS_BuildComponentCraftSwitchCurrentJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;
}
