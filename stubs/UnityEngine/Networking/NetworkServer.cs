// Stand-in for UNET's NetworkServer: the list of connections (index = connectionId, 0 = the host's local client), the
// server's handler table shared by those connections, and the in-process local client. Listen, unless dontListen,
// takes TCP connections on 127.0.0.1:port from other processes (NetworkTransport); each gets the next connectionId
// and runs the Connect handler. The game's own transports join as external connections. No spawning, no scenes.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
	public static class NetworkServer
	{
		private static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();
		private static Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		private static int maxConnections = int.MaxValue;

		public static bool active { get; private set; }

		/// <summary>True: the server runs without taking connections from the network (Listen opens no socket).</summary>
		public static bool dontListen;

		/// <summary>Index = connectionId; a slot left by a closed connection is null.</summary>
		public static ReadOnlyCollection<NetworkConnection> connections { get; } = connectionList.AsReadOnly();

		/// <summary>Takes the cap on remote connections from the topology.</summary>
		public static bool Configure(HostTopology topology)
		{
			if (topology == null)
				return false;
			maxConnections = topology.MaxDefaultConnections;
			return true;
		}

		/// <summary>Starts the server, listening on 127.0.0.1:serverPort unless dontListen; false if the port cannot be had.</summary>
		public static bool Listen(int serverPort)
		{
			NetworkTransport.Init();
			if (!dontListen && !NetworkTransport.Listen(serverPort))
				return false;
			active = true;
			return true;
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		/// <summary>Adds a connection on the game's own transport at its connectionId; false if that slot is taken or the cap is reached.</summary>
		public static bool AddExternalConnection(NetworkConnection conn) => RoomForRemote() && Place(conn);

		private static bool RoomForRemote()
		{
			int remote = 0;
			foreach (NetworkConnection c in connectionList)
			{
				if (c != null && c.peer == null)
					remote++;
			}
			return remote < maxConnections;
		}

		/// <summary>A connection accepted on the listening socket (on the main thread): it takes the next connectionId
		/// (never below 1) and the Connect handler runs at once; past the cap, or with the server stopped, it is closed.</summary>
		internal static void AddRemoteConnection(NetworkConnection conn, bool listening)
		{
			if (!active || !listening || !RoomForRemote())
			{
				conn.link.Close();
				return;
			}
			conn.Initialize(conn.address, 0, System.Math.Max(1, connectionList.Count), null);
			Place(conn);
			conn.InvokeHandlerNoData(MsgType.Connect);
		}

		/// <summary>The server's end of the local client: slot 0, then the Connect handler runs at once.</summary>
		internal static bool AddLocalConnection(NetworkConnection conn)
		{
			if (!Place(conn))
				return false;
			conn.InvokeHandlerNoData(MsgType.Connect);
			return true;
		}

		private static bool Place(NetworkConnection conn)
		{
			if (conn.connectionId < 0)
				return false;
			while (connectionList.Count <= conn.connectionId)
				connectionList.Add(null);
			if (connectionList[conn.connectionId] != null)
				return false;
			connectionList[conn.connectionId] = conn;
			conn.handlers = handlers;
			return true;
		}

		internal static void RemoveConnection(NetworkConnection conn)
		{
			int id = conn.connectionId;
			if (id >= 0 && id < connectionList.Count && connectionList[id] == conn)
				connectionList[id] = null;
		}

		/// <summary>Stops listening, disconnects every connection (closing remote sockets), forgets them and the handlers, and stops.</summary>
		public static void Shutdown()
		{
			NetworkTransport.StopListening();
			foreach (NetworkConnection conn in connectionList.ToArray())
				conn?.Disconnect();
			connectionList.Clear();
			// Connections still held elsewhere keep the old, emptied table, never the next session's.
			handlers.Clear();
			handlers = new Dictionary<short, NetworkMessageDelegate>();
			maxConnections = int.MaxValue;
			active = false;
		}
	}
}
