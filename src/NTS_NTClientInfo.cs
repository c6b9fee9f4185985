/// <summary>
/// Holds a Steam ID, client ID, NTClient.STATUS, name, host flag and a Version string.
/// </summary>
public struct NTS_NTClientInfo
{
	public ulong SteamID;

	public int ClientID;

	public NTClient.STATUS Status;

	public string ClientName;

	public bool IsHost;

	public string Version;
}
