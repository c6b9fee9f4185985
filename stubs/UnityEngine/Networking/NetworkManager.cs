// Stand-in for UNET's NetworkManager base: starts/stops a host (server listening on networkPort + in-process local
// client), a client to networkAddress:networkPort over TCP (NetworkTransport) or the server, and calls the On*
// virtuals from the Connect/Disconnect messages. It spawns no player objects, changes no scene, has no matchmaker.
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		/// <summary>The manager that started the session last; Shutdown stops it.</summary>
		public static NetworkManager singleton { get; private set; }

		// the inspector's port (UNET's default 7777); UNET_NETWORK_PORT sets it, so games side by side each have one
		public int networkPort = int.TryParse(System.Environment.GetEnvironmentVariable("UNET_NETWORK_PORT"), out int port) ? port : 7777;
		public string networkAddress = "localhost";
		public NetworkClient client;

		private readonly ConnectionConfig m_ConnectionConfig = ConnectionConfig.CreateDefault();

		public ConnectionConfig connectionConfig => m_ConnectionConfig;

		/// <summary>Server (null if it cannot listen on networkPort), then its local client: OnServerConnect runs during this
		/// call, OnClientConnect on the next frame; a remote client's OnServerConnect runs at the frame after it connects.</summary>
		public NetworkClient StartHost(ConnectionConfig config, int maxConnections)
		{
			singleton = this;
			NetworkTransport.Init();
			NetworkServer.Configure(new HostTopology(config, maxConnections));
			if (!NetworkServer.Listen(networkPort))
				return null;
			NetworkServer.RegisterHandler(MsgType.Connect, netMsg => OnServerConnect(netMsg.conn));
			NetworkServer.RegisterHandler(MsgType.Disconnect, netMsg => OnServerDisconnect(netMsg.conn));

			NetworkClient localClient = new NetworkClient();
			localClient.Configure(new HostTopology(config, maxConnections));
			RegisterClientHandlers(localClient);
			localClient.ConnectLocal();
			client = localClient;
			return client;
		}

		/// <summary>A client to networkAddress:networkPort: OnClientConnect once connected, OnClientDisconnect if refused or dropped.</summary>
		public NetworkClient StartClient(MatchInfo info, ConnectionConfig config)
		{
			singleton = this;
			NetworkTransport.Init();
			NetworkClient newClient = new NetworkClient();
			newClient.Configure(new HostTopology(config, 1));
			RegisterClientHandlers(newClient);
			newClient.Connect(networkAddress, networkPort);
			client = newClient;
			return client;
		}

		private void RegisterClientHandlers(NetworkClient c)
		{
			c.RegisterHandler(MsgType.Connect, netMsg => OnClientConnect(netMsg.conn));
			c.RegisterHandler(MsgType.Disconnect, netMsg => OnClientDisconnect(netMsg.conn));
		}

		public void StopServer()
		{
			if (NetworkServer.active)
				NetworkServer.Shutdown();
		}

		public void StopClient()
		{
			if (client != null)
			{
				client.Disconnect();
				client = null;
			}
		}

		public void StopHost()
		{
			StopClient();
			StopServer();
		}

		/// <summary>Stops the running session and drops every message not yet delivered.</summary>
		public static void Shutdown()
		{
			if (singleton != null)
				singleton.StopHost();
			NetworkServer.Shutdown();
			NetworkTransport.Clear();
		}

		/// <summary>Nothing to add for a new connection: this stand-in spawns no player objects.</summary>
		public virtual void OnServerConnect(NetworkConnection conn) { }

		/// <summary>The server has already dropped the connection; there are no player objects to destroy.</summary>
		public virtual void OnServerDisconnect(NetworkConnection conn) { }

		/// <summary>Nothing to add once connected: no scene to make ready, no player to add.</summary>
		public virtual void OnClientConnect(NetworkConnection conn) { }

		/// <summary>The client's connection is gone: the client is stopped.</summary>
		public virtual void OnClientDisconnect(NetworkConnection conn) => StopClient();
	}
}
