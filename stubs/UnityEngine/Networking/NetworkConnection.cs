// Stand-in for UNET's NetworkConnection: serializes a message (msgType + its own Serialize) into bytes, hands them to
// TransportSend, and dispatches received bytes to the handler registered for their msgType. Its own transport reaches
// the other end of an in-process pair (host and local client) or a remote peer over its TCP stream (NetworkTransport);
// a subclass brings any other transport.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkConnection : IDisposable
	{
		/// <summary>TransportSend's error when there is no in-process other end to send to.</summary>
		private const byte ERROR_NO_PEER = 2;

		public int hostId = -1;
		public int connectionId = -1;
		public string address;

		/// <summary>The handler table; a client or server shares its own table with its connections.</summary>
		internal Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

		/// <summary>The other end of an in-process pair, or null.</summary>
		internal NetworkConnection peer;
		/// <summary>The TCP stream to a remote peer, or null.</summary>
		internal SocketLink link;
		private bool disposed;

		public bool isConnected => hostId != -1;

		public void Initialize(string networkAddress, int networkHostId, int networkConnectionId, HostTopology hostTopology)
		{
			address = networkAddress;
			hostId = networkHostId;
			connectionId = networkConnectionId;
		}

		internal static void Pair(NetworkConnection a, NetworkConnection b)
		{
			a.peer = b;
			b.peer = a;
		}

		public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

		/// <summary>Wire form of one message: msgType as UInt16, then the message's own fields.</summary>
		public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
		{
			NetworkWriter writer = new NetworkWriter();
			writer.Write((ushort)msgType);
			msg.Serialize(writer);
			byte error;
			return TransportSend(writer.AsArray(), writer.Position, channelId, out error);
		}

		/// <summary>Queues the bytes for the in-process other end, which gets them at the start of the next frame, or for
		/// the remote peer's socket.</summary>
		public virtual bool TransportSend(byte[] bytes, int numBytes, int channelId, out byte error)
		{
			if (link != null)
				return NetworkTransport.Send(this, bytes, numBytes, channelId, out error);
			if (peer == null)
			{
				error = ERROR_NO_PEER;
				return false;
			}
			NetworkTransport.Post(peer, bytes, numBytes, channelId);
			error = 0;
			return true;
		}

		/// <summary>Bytes that arrived on this connection: one message, dispatched at once to its handler.</summary>
		public void TransportReceive(byte[] bytes, int numBytes, int channelId)
		{
			if (disposed)
				return;
			NetworkReader reader = new NetworkReader(bytes, numBytes);
			short msgType = (short)reader.ReadUInt16();
			if (msgType == MsgType.Disconnect)
			{
				// The other end has gone: this end closes too and leaves the server's list.
				peer = null;
				hostId = -1;
				NetworkServer.RemoveConnection(this);
			}
			if (!InvokeHandler(msgType, reader, channelId) && msgType != MsgType.Connect && msgType != MsgType.Disconnect)
				Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
		}

		public bool InvokeHandlerNoData(short msgType) => InvokeHandler(msgType, null, 0);

		private bool InvokeHandler(short msgType, NetworkReader reader, int channelId)
		{
			NetworkMessageDelegate handler;
			if (handlers == null || !handlers.TryGetValue(msgType, out handler))
				return false;
			handler(new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId });
			return true;
		}

		/// <summary>Closes this end; an in-process other end gets a Disconnect message next frame. A remote one sees its
		/// socket close, and this end too gets Disconnect next frame (as UNET reports a Disconnect call). A connection whose
		/// hostId is -1 is already detached and is only closed here.</summary>
		public void Disconnect()
		{
			if (link != null && link.Close() && hostId != -1)
				PostSystemMessage(this, MsgType.Disconnect);
			NetworkConnection other = peer;
			peer = null;
			if (other != null)
			{
				other.peer = null;
				if (hostId != -1)
					PostSystemMessage(other, MsgType.Disconnect);
			}
			hostId = -1;
		}

		internal static void PostSystemMessage(NetworkConnection to, short msgType)
		{
			NetworkWriter writer = new NetworkWriter();
			writer.Write((ushort)msgType);
			NetworkTransport.Post(to, writer.AsArray(), writer.Position, 0);
		}

		public void Dispose()
		{
			disposed = true;
			link?.Close();
			if (peer != null)
				peer.peer = null;
			peer = null;
		}
	}
}
