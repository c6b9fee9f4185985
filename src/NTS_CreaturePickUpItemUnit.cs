/// <summary>
/// Pairs a creature identity with one NTS_ItemUnitResource value.
/// </summary>
public struct NTS_CreaturePickUpItemUnit
{
	public int NTIdentityIDCreature;

	public NTS_ItemUnitResource NTS_ItemUnitResource;
}
