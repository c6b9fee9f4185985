/// <summary>
/// Timestamped equip record with creature, Type, item resource, and container change, destroy and
/// spawn payloads, plus an IsEquipFromBuildComponent flag with component, slot and RemoveCount.
/// </summary>
public struct NTS_CreatureEquipItem
{
	public long TimeStamp;

	public int NTIdentityIDCreature;

	public byte Type;

	public NTS_ItemUnitResource NTS_ItemUnitResource;

	public NTS_ItemContainersChange NTS_ItemContainersChange;

	public NTS_ItemContainersDestroy NTS_ItemContainersDestroy;

	public NTS_ItemContainersSpawn NTS_ItemContainersSpawn;

	public bool IsEquipFromBuildComponent;

	public int NTItendityIDBuildComponent;

	public int SlotIndex;

	public int RemoveCount;
}
