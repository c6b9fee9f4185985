/// <summary>
/// Timestamped npc-to-component slot link with a byte AutoAssignType.
/// </summary>
public struct NTS_BuildComponentLinkNpc
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int NTIdentityIDNpc;

	public int SlotIndex;

	public byte AutoAssignType;
}
