/// <summary>
/// Holds an npc identity, an ID, two integer types and one float Value.
/// </summary>
public struct NTS_NpcAttributeSyncInfo
{
	public int NTIdentityIDNpc;

	public int ID;

	public int Type0;

	public int Type1;

	public float Value;
}
