/// <summary>
/// Holds a single integer field, MaxPlayers, and nothing else.
/// </summary>
public struct NTS_LobbyInfo
{
	public int MaxPlayers;
}
