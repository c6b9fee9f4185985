/// <summary>
/// Holds a build component identity and a craft job ID, nothing more.
/// </summary>
public struct NTS_BuildComponentCraftDeleteCraftJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;
}
