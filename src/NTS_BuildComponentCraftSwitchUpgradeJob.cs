/// <summary>
/// Holds a component identity, a craft job ID and a byte CurrentQualitySearch value.
/// </summary>
public struct NTS_BuildComponentCraftSwitchUpgradeJob
{
	public int NTIdentityIDBuildComponent;

	public int CraftJobID;

	public byte CurrentQualitySearch;
}
