/// <summary>
/// Carries a timestamped byte Type, a creature, and craft, cook and research speed floats.
/// </summary>
public struct NTS_SECreatureComponentsAttributesUpdate
{
	public byte Type;

	public long TimeStamp;

	public int NTIdentityIDCreature;

	public float CraftSpeed;

	public float CookSpeed;

	public float ResearchSpeed;
}
