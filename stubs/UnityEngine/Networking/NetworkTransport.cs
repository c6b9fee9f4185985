// Stand-in for UNET's transport layer: an in-process queue that hands a packet to the connection it is meant for at
// the start of the next frame (UnityEngine.HeadlessPlayer.OnFrame). It opens no socket and reaches no other process.
using System;
using System.Collections.Generic;
using System.Diagnostics;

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

	public static class NetworkTransport
	{
		private struct Packet
		{
			public NetworkConnection To;
			public byte[] Bytes;
			public int ChannelId;
		}

		private static readonly Queue<Packet> queue = new Queue<Packet>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static bool hooked;
		private static int generation;

		/// <summary>Starts the in-process transport: from now on queued packets are delivered at the start of each frame.</summary>
		public static void Init()
		{
			if (hooked)
				return;
			hooked = true;
			HeadlessPlayer.OnFrame += DeliverQueued;
		}

		/// <summary>Milliseconds between remoteTime (a time in ms on this transport's clock) and now; never negative.</summary>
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
			queue.Enqueue(new Packet { To = to, Bytes = copy, ChannelId = channelId });
		}

		/// <summary>Drops every packet not yet delivered (the transport shuts down).</summary>
		internal static void Clear()
		{
			queue.Clear();
			generation++;
		}

		/// <summary>Delivers the packets queued before this frame; what handlers send now goes out next frame.</summary>
		internal static void DeliverQueued()
		{
			int count = queue.Count;
			int started = generation;
			while (count-- > 0 && started == generation && queue.Count > 0)
			{
				Packet packet = queue.Dequeue();
				try
				{
					packet.To.TransportReceive(packet.Bytes, packet.Bytes.Length, packet.ChannelId);
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
