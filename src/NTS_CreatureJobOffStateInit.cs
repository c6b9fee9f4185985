/// <summary>
/// Carries a timestamped byte Type, creature, component and slot, plus RecheckPos and
/// LayAroundTime.
/// </summary>
public struct NTS_CreatureJobOffStateInit
{
	public long TimeStamp;

	public byte Type;

	public int NTIdentityIDCreature;

	public int NTIdentityIDBuildComponent;

	public int SlotIndex;

	public bool RecheckPos;

	public float LayAroundTime;
}
