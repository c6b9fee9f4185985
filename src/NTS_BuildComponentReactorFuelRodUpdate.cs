/// <summary>
/// Holds a timestamp, a component identity, an item resource and a done flag.
/// </summary>
public struct NTS_BuildComponentReactorFuelRodUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public NTS_ItemUnitResource NTS_ItemUnitResource;

	public bool IsDone;
}
