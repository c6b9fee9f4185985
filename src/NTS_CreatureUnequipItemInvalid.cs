/// <summary>
/// Holds a creature identity with a byte Type, two fields only.
/// </summary>
public struct NTS_CreatureUnequipItemInvalid
{
	public int NTIdentityIDCreature;

	public byte Type;
}
