/// <summary>
/// Carries a timestamped byte Type, creature, run and work speeds, item ID and Factor.
/// </summary>
public struct NTS_SECreatureAttributesUpdate
{
	public byte Type;

	public long TimeStamp;

	public int NTIdentityIDCreature;

	public float RunSpeed;

	public float WorkSpeed;

	public int ItemID;

	public float Factor;
}
