/// <summary>
/// Pairs an npc identity with an integer Reason, two public fields.
/// </summary>
public struct NTS_NpcAttributesInvalid
{
	public int NTIdentityIDNpc;

	public int Reason;
}
