// Stand-in for UNET's NetworkClient and ClientScene.ConnectLocalServer: a client with one connection and its handler
// table. The local client is paired in-process with the server; Connect(address, port) opens a TCP stream to a server
// in another process (NetworkTransport): Connect next frame once it is up, Disconnect if refused. A connection handed
// in keeps its own transport. No reconnect, no scene or player handling.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		protected enum ConnectState
		{
			None,
			Connecting,
			Connected,
			Disconnected
		}

		private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		private Type connectionClass = typeof(NetworkConnection);
		private HostTopology hostTopology;

		protected NetworkConnection m_Connection;
		protected ConnectState m_AsyncConnect = ConnectState.None;

		public NetworkClient() { }

		/// <summary>A client over a connection made elsewhere; the connection shares the client's handler table.</summary>
		public NetworkClient(NetworkConnection conn)
		{
			m_Connection = conn;
			conn.handlers = handlers;
		}

		public NetworkConnection connection => m_Connection;

		public bool Configure(HostTopology topology)
		{
			hostTopology = topology;
			return topology != null;
		}

		public void SetNetworkConnectionClass<T>() where T : NetworkConnection => connectionClass = typeof(T);

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		/// <summary>A connection already there (local, or on the game's own transport) is kept; otherwise a new one
		/// connects over TCP to serverIp:serverPort and gets Connect, or (refused) Disconnect, on a later frame.</summary>
		public void Connect(string serverIp, int serverPort)
		{
			if (m_Connection != null)
			{
				if (m_AsyncConnect != ConnectState.Connected)
					m_AsyncConnect = ConnectState.Connecting;
				return;
			}
			m_Connection = (NetworkConnection)Activator.CreateInstance(connectionClass);
			m_Connection.Initialize(serverIp, 0, 0, hostTopology);
			m_Connection.handlers = handlers;
			m_AsyncConnect = ConnectState.Connecting;
			NetworkTransport.Connect(m_Connection, serverIp, serverPort);
		}

		/// <summary>Joins the in-process server: its end takes slot 0 at once, this end gets Connect next frame.</summary>
		internal void ConnectLocal()
		{
			NetworkConnection toServer = new NetworkConnection();
			toServer.Initialize("localhost", 0, 0, hostTopology);
			toServer.handlers = handlers;
			m_Connection = toServer;

			NetworkConnection toClient = new NetworkConnection();
			toClient.Initialize("localhost", 0, 0, hostTopology);
			NetworkConnection.Pair(toServer, toClient);
			if (NetworkServer.active && NetworkServer.AddLocalConnection(toClient))
			{
				m_AsyncConnect = ConnectState.Connected;
				NetworkConnection.PostSystemMessage(toServer, MsgType.Connect);
			}
			else
			{
				// No server here to join (or its slot 0 is taken): the attempt fails on the next frame.
				toClient.Dispose();
				m_AsyncConnect = ConnectState.Connecting;
				NetworkConnection.PostSystemMessage(toServer, MsgType.Disconnect);
			}
		}

		/// <summary>Closes and drops the connection (its socket too); the other end gets Disconnect next frame.</summary>
		public virtual void Disconnect()
		{
			m_AsyncConnect = ConnectState.Disconnected;
			if (m_Connection != null)
			{
				m_Connection.Disconnect();
				m_Connection.Dispose();
				m_Connection = null;
			}
		}
	}

	public static class ClientScene
	{
		/// <summary>A new client joined in-process to the active NetworkServer (connections[0] is the server's end).</summary>
		public static NetworkClient ConnectLocalServer()
		{
			NetworkClient client = new NetworkClient();
			client.ConnectLocal();
			return client;
		}
	}
}
