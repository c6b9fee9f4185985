/// <summary>
/// The creature job init with an item collector, a component id, an index, a byte type and an int
/// state.
/// </summary>
public struct NTS_NpcJobTransportFuelToBuildComponentInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public NTS_ItemContainerCollector NTS_ItemContainerCollector;
	public int NTIdentityIDBuildComponent;
	public int Index;
	public byte Type;
	public int State;
}
