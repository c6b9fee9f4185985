/// <summary>
/// Carries a timestamped slot index, item resource and clear flag for a component.
/// </summary>
public struct NTS_BuildComponentFuelRod
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int Index;

	public NTS_ItemUnitResource NTS_ItemUnitResource;

	public bool IsClear;
}
