/// <summary>
/// Carries a timestamped pickup of Count from a container, with an IsDirect flag.
/// </summary>
public struct NTS_CreaturePickUpItemContainer
{
	public long TimeStamp;

	public int NTIdentityIDCreature;

	public int NTIdentityIDItemContainer;

	public int Count;

	public bool IsDirect;
}
