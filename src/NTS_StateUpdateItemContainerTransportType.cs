/// <summary>
/// Holds a container identity, new and previous byte types, a quest reset flag and an AI player.
/// </summary>
public struct NTS_StateUpdateItemContainerTransportType
{
	public int NTIdentityIDItemContainer;

	public byte Type;

	public byte TypeBefore;

	public bool ResetAllQuestMarked;

	public int AIPlayerIDQuestMarked;
}
