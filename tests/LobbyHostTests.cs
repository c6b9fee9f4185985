// J09: creating a Steam lobby on the network panel's Steam tab starts the game's host for that lobby.
using Steamworks;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class LobbyHostTests
{
	const int MAX_LOBBY_FRAMES = 50;

	readonly GameFixture game;

	public LobbyHostTests(GameFixture game) { this.game = game; }

	// The stand-in answers CreateLobby with LobbyCreated_t and LobbyEnter_t on the next SteamAPI.RunCallbacks
	// (SteamManager.Update); OnLobbyEnter finds the local user owning the lobby and runs TryStartHostSteam.
	// The lobby is left again through the Steam tab's Disconnect, so EnsureHost can start its direct host afterwards.
	[Fact]
	public void CreateLobbyStartsSteamHost()
	{
		Assert.True(MainManager.IS_MAIN_LOADED, "the game did not boot");
		UINetworkPanelScript panel = MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript;
		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		// a direct host that another test started is stopped as the Direct tab's Disconnect stops it
		if (NTSettings.IsServer()) { panel.UINetworkDirectPanelScript.ButtonActionDisconnect(); }
		Assert.False(NTSettings.IsAnyConnected());
		try
		{
			panel.ButtonActionSelectSteam();
			panel.UINetworkSteamPanelScript.ButtonActionCreateLobby();
			Assert.Equal(STNetworkManager.CONNECTION_STATE.WAIT, STNetworkManager.ConnectionState);
			for (int i = 0; i < MAX_LOBBY_FRAMES && !(server.MainNTClient?.Status == NTClient.STATUS.CONNECTED); i++) { HeadlessPlayer.RunFrame(); }

			Assert.Equal(STNetworkManager.CONNECTION_STATE.CONNECTED, STNetworkManager.ConnectionState);
			Assert.Equal(STUserManager.STUserMain.SteamID, SteamMatchmaking.GetLobbyOwner(STNetworkManager.SteamLobbyID).m_SteamID);
			Assert.True(NTSettings.IsServer());
			Assert.Equal(NTClient.STATUS.CONNECTED, server.MainNTClient?.Status);
		}
		finally
		{
			panel.UINetworkSteamPanelScript.ButtonActionDisconnect();
			panel.ButtonActionSelectDirect();
		}
		Assert.Equal(STNetworkManager.CONNECTION_STATE.OFFLINE, STNetworkManager.ConnectionState);
		Assert.False(NTSettings.IsAnyConnected());
	}
}
