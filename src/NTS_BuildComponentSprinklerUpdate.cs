/// <summary>
/// Holds a component identity and a byte Type; it is the element of
/// NTS_BuildComponentSprinklerUpdates arrays.
/// </summary>
public struct NTS_BuildComponentSprinklerUpdate
{
	public int NTIdentityIDBuildComponent;

	public byte Type;
}
