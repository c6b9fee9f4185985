// On the in-process host, a message the server sends reaches the game's own client handler.
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[Collection(GameCollection.NAME)]
public class NetworkHostTests
{
	readonly GameFixture game;

	public NetworkHostTests(GameFixture game) { this.game = game; }

	// NTMS_NTPing goes from the server to connections[0] (the host's local client), where
	// NetworkConnectionManager.OnNTMS_NTPing copies each ping into the client's own NTClientPool.
	[Fact]
	public void PingFromServerReachesClientHandler()
	{
		game.EnsureHost();
		NetworkMainManager network = MainManager.NetworkMainManager;
		NTClient client = network.NetworkMainClient.NTClientPool.MainNTClient;
		client.Ping = 0;

		network.NetworkMsgManager.SendMsgToClient(NetworkServer.connections[0], new NTMS_NTPing() { TimeSpamp = 5, ClientIDs = new[] { client.ID }, ClientPings = new[] { 77 } });
		Assert.Equal(0, client.Ping);
		HeadlessPlayer.RunFrame();

		Assert.Equal(77, client.Ping);
	}
}
