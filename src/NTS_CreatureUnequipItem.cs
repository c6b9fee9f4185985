/// <summary>
/// Carries a timestamped creature, byte Type, IsPlayerCommand flag and container spawn data.
/// </summary>
public struct NTS_CreatureUnequipItem
{
	public long TimeStamp;

	public int NTIdentityIDCreature;

	public byte Type;

	public bool IsPlayerCommand;

	public NTS_ItemContainersSpawn NTS_ItemContainersSpawn;
}
