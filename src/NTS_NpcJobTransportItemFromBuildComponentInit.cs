/// <summary>
/// The creature job init with a component id, a zone target, a slot index, one NTS_ItemUnitResource
/// and a byte type.
/// </summary>
public struct NTS_NpcJobTransportItemFromBuildComponentInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDBuildComponent;
	public NTS_ItemContainerTerrainZoneTarget NTS_ItemContainerTerrainZoneTarget;
	public int SlotIndex;
	public NTS_ItemUnitResource NTS_ItemUnit;
	public byte Type;
}
