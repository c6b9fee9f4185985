// Stand-in for UNET's NetworkServer: the list of connections (index = connectionId, 0 = the host's local client), the
// server's handler table shared by those connections, and the in-process local client. Listen opens no socket:
// remote peers join only as external connections (the game's own transport).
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

		/// <summary>True: the server runs without taking connections from the network (this stand-in never does).</summary>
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

		/// <summary>Starts the server; no socket is opened on serverPort, whatever dontListen says.</summary>
		public static bool Listen(int serverPort)
		{
			NetworkTransport.Init();
			active = true;
			return true;
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		/// <summary>Adds a connection on the game's own transport at its connectionId; false if that slot is taken or the cap is reached.</summary>
		public static bool AddExternalConnection(NetworkConnection conn)
		{
			int remote = 0;
			foreach (NetworkConnection c in connectionList)
			{
				if (c != null && c.peer == null)
					remote++;
			}
			if (remote >= maxConnections)
				return false;
			return Place(conn);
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

		/// <summary>Disconnects every connection, forgets them and the handlers, and stops.</summary>
		public static void Shutdown()
		{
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
