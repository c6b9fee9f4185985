// Stand-in for UNET's transport layer: a queue that hands a packet to the connection it is meant for at the start of
// the next frame (UnityEngine.HeadlessPlayer.OnFrame), on the main thread. An in-process pair (host and local client)
// posts straight into it; a remote peer (another process on this machine) is one plain TCP stream a connection, each
// message a frame [Int32 length][byte channel][msgType + fields], read and written on background threads. Every
// channel is delivered reliably and in order; no UDP, no timeouts, no NAT, no relay, no encryption.
using System;
using System.Collections.Generic;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public enum QosType
	{
		Unreliable,
		UnreliableFragmented,
		UnreliableSequenced,
		ReliableSequenced
	}

	public static class Channels
	{
		public const int DefaultReliable = 0;
	}

	public class ChannelQOS
	{
		public ChannelQOS(QosType qos) { QOS = qos; }

		public QosType QOS { get; }

		public override string ToString() => "ChannelQOS " + QOS;
	}

	/// <summary>The channels of a connection; the in-process transport delivers every channel reliably and in order.</summary>
	[Serializable]
	public class ConnectionConfig
	{
		public List<ChannelQOS> Channels { get; } = new List<ChannelQOS>();

		/// <summary>Adds a channel and gives back its id (its index).</summary>
		public byte AddChannel(QosType value)
		{
			Channels.Add(new ChannelQOS(value));
			return (byte)(Channels.Count - 1);
		}

		/// <summary>Channel 0 reliable and sequenced (Channels.DefaultReliable), channel 1 unreliable.</summary>
		internal static ConnectionConfig CreateDefault()
		{
			ConnectionConfig config = new ConnectionConfig();
			config.AddChannel(QosType.ReliableSequenced);
			config.AddChannel(QosType.Unreliable);
			return config;
		}

		public override string ToString() => "ConnectionConfig (" + Channels.Count + " channels)";
	}

	[Serializable]
	public class HostTopology
	{
		/// <summary>As a serialized field gets it: the default channels and no cap on connections.</summary>
		public HostTopology() : this(ConnectionConfig.CreateDefault(), int.MaxValue) { }

		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
		{
			DefaultConfig = defaultConfig;
			MaxDefaultConnections = maxDefaultConnections;
		}

		public ConnectionConfig DefaultConfig { get; }
		public int MaxDefaultConnections { get; }
	}

	/// <summary>A remote peer's end: its TCP stream and its writes, in order on background threads.</summary>
	internal sealed class SocketLink
	{
		internal readonly Socket Socket;
		internal NetworkStream Stream;
		internal Task Writes = Task.CompletedTask;
		private int closed;

		internal SocketLink(Socket socket) { Socket = socket; }

		internal bool IsClosed => Volatile.Read(ref closed) != 0;

		/// <summary>Closes once, after the writes already queued; true for the call that closed it.</summary>
		internal bool Close()
		{
			if (Interlocked.Exchange(ref closed, 1) != 0)
				return false;
			lock (this)
				Writes = Writes.ContinueWith(_ => Socket.Close());
			return true;
		}
	}

	public static class NetworkTransport
	{
		private struct Packet
		{
			public NetworkConnection To;
			public byte[] Bytes;
			public int ChannelId;
			/// <summary>Instead of Bytes: work to do on the main thread (a connection accepted, a failure logged).</summary>
			public Action Run;
		}

		/// <summary>Largest frame taken from a socket; a longer one drops the connection.</summary>
		private const int MAX_FRAME = 64 << 20;

		private static readonly Queue<Packet> queue = new Queue<Packet>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static bool hooked;
		private static int generation;
		private static TcpListener listener;

		/// <summary>Starts the transport: from now on queued packets are delivered at the start of each frame.</summary>
		public static void Init()
		{
			if (hooked)
				return;
			hooked = true;
			HeadlessPlayer.OnFrame += DeliverQueued;
		}

		/// <summary>Milliseconds between remoteTime (a time in ms on this process's transport clock) and now; never negative.</summary>
		public static int GetRemoteDelayTimeMS(int hostId, int connectionId, int remoteTime, out byte error)
		{
			error = 0;
			return Math.Max(0, (int)clock.ElapsedMilliseconds - remoteTime);
		}

		internal static void Post(NetworkConnection to, byte[] bytes, int numBytes, int channelId)
		{
			Init();
			byte[] copy = new byte[numBytes];
			Array.Copy(bytes, copy, numBytes);
			Enqueue(new Packet { To = to, Bytes = copy, ChannelId = channelId });
		}

		private static void Enqueue(Packet packet)
		{
			lock (queue)
				queue.Enqueue(packet);
		}

		/// <summary>Drops every packet not yet delivered (the transport shuts down); sockets accepted but not yet joined are closed.</summary>
		internal static void Clear()
		{
			lock (queue)
			{
				foreach (Packet packet in queue)
				{
					if (packet.Run != null)
						packet.To?.link?.Close();
				}
				queue.Clear();
			}
			generation++;
		}

		/// <summary>Delivers the packets queued before this frame; what handlers send now goes out next frame.</summary>
		internal static void DeliverQueued()
		{
			int count;
			lock (queue)
				count = queue.Count;
			int started = generation;
			while (count-- > 0 && started == generation)
			{
				Packet packet;
				lock (queue)
				{
					if (queue.Count == 0)
						break;
					packet = queue.Dequeue();
				}
				try
				{
					if (packet.Run != null)
						packet.Run();
					else
						packet.To.TransportReceive(packet.Bytes, packet.Bytes.Length, packet.ChannelId);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}

		/// <summary>Takes TCP connections on 127.0.0.1:port; each accepted one joins NetworkServer on the main thread.</summary>
		internal static bool Listen(int port)
		{
			StopListening();
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			try
			{
				l.Start();
			}
			catch (SocketException e)
			{
				Debug.LogError("NetworkServer cannot listen on port " + port + ": " + e.Message);
				return false;
			}
			listener = l;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						Socket socket = l.AcceptSocket();
						NetworkConnection conn = new NetworkConnection { address = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString() };
						conn.link = new SocketLink(socket);
						// Its stream is open before it joins (the server sends on it at once); joined before any of its
						// packets, which are read only from now on.
						OpenStream(conn);
						Enqueue(new Packet { To = conn, Run = () => NetworkServer.AddRemoteConnection(conn, l == listener) });
						StartReading(conn);
					}
				}
				catch (Exception) { }
			}) { IsBackground = true, Name = "UNET accept" }.Start();
			return true;
		}

		internal static void StopListening()
		{
			listener?.Stop();
			listener = null;
		}

		/// <summary>Opens conn's TCP stream to address:port in the background: Connect next frame once it is up,
		/// otherwise (refused, unknown address) the failure is logged and Disconnect follows.</summary>
		internal static void Connect(NetworkConnection conn, string address, int port)
		{
			Init();
			SocketLink link = new SocketLink(new Socket(SocketType.Stream, ProtocolType.Tcp));
			conn.link = link;
			Task.Run(() =>
			{
				try
				{
					link.Socket.Connect(address, port);
				}
				catch (Exception e)
				{
					if (link.IsClosed)
						return;
					Enqueue(new Packet { Run = () => Debug.LogWarning("NetworkClient cannot connect to " + address + ":" + port + ": " + e.Message) });
					Lost(conn, link);
					return;
				}
				OpenStream(conn);
				Enqueue(new Packet { To = conn, Bytes = SystemMessage(MsgType.Connect) });
				StartReading(conn);
			});
		}

		/// <summary>Makes conn's stream ready to send on; what arrives on it is read once StartReading runs.</summary>
		private static void OpenStream(NetworkConnection conn)
		{
			conn.link.Socket.NoDelay = true;
			conn.link.Stream = new NetworkStream(conn.link.Socket);
		}

		private static void StartReading(NetworkConnection conn)
		{
			SocketLink link = conn.link;
			new Thread(() =>
			{
				try
				{
					byte[] head = new byte[5];
					while (true)
					{
						link.Stream.ReadExactly(head, 0, 5);
						int length = BinaryPrimitives.ReadInt32LittleEndian(head);
						if (length < 2 || length > MAX_FRAME)
							break;
						byte[] bytes = new byte[length];
						link.Stream.ReadExactly(bytes, 0, length);
						Enqueue(new Packet { To = conn, Bytes = bytes, ChannelId = head[4] });
					}
				}
				catch (Exception) { }
				Lost(conn, link);
			}) { IsBackground = true, Name = "UNET read" }.Start();
		}

		/// <summary>The stream broke or ended: unless this end closed it, conn gets Disconnect next frame.</summary>
		private static void Lost(NetworkConnection conn, SocketLink link)
		{
			if (link.Close())
				Enqueue(new Packet { To = conn, Bytes = SystemMessage(MsgType.Disconnect) });
		}

		/// <summary>Queues one frame for the socket; false (error 1) once the link is closed or not yet connected.</summary>
		internal static bool Send(NetworkConnection conn, byte[] bytes, int numBytes, int channelId, out byte error)
		{
			SocketLink link = conn.link;
			if (link.IsClosed || link.Stream == null)
			{
				error = 1;
				return false;
			}
			byte[] frame = new byte[5 + numBytes];
			BinaryPrimitives.WriteInt32LittleEndian(frame, numBytes);
			frame[4] = (byte)channelId;
			Array.Copy(bytes, 0, frame, 5, numBytes);
			lock (link)
			{
				link.Writes = link.Writes.ContinueWith(_ =>
				{
					try
					{
						link.Stream.Write(frame, 0, frame.Length);
					}
					catch (Exception)
					{
						Lost(conn, link);
					}
				});
			}
			error = 0;
			return true;
		}

		internal static byte[] SystemMessage(short msgType)
		{
			byte[] bytes = new byte[2];
			BinaryPrimitives.WriteUInt16LittleEndian(bytes, (ushort)msgType);
			return bytes;
		}
	}
}
