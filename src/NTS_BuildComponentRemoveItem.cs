/// <summary>
/// Holds a timestamp, a component identity, an IsSpecial flag and a nested
/// NTS_BuildComponentItemSlot.
/// </summary>
public struct NTS_BuildComponentRemoveItem
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public bool IsSpecial;

	public NTS_BuildComponentItemSlot NTS_BuildComponentItemSlot;
}
