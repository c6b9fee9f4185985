/// <summary>
/// Pairs a creature identity with an integer Count, both public.
/// </summary>
public struct NTS_CreatureAmmoServerSyncUpdate
{
	public int NTIdentityIDCreature;

	public int Count;
}
