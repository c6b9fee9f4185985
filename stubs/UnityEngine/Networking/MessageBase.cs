// Stand-in for UNET's message types: MessageBase (each message writes/reads its own fields), NetworkMessage as
// handed to a handler, the handler delegate and the system message ids. No code is generated for messages (no weaver).
namespace UnityEngine.Networking
{
	public abstract class MessageBase
	{
		/// <summary>A message without fields of its own reads nothing; messages with fields override this.</summary>
		public virtual void Deserialize(NetworkReader reader) { }

		/// <summary>A message without fields of its own writes nothing; messages with fields override this.</summary>
		public virtual void Serialize(NetworkWriter writer) { }
	}

	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	/// <summary>One received message: its type, the connection it came in on, and a reader over its payload.</summary>
	public class NetworkMessage
	{
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;
		public int channelId;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new() => reader.ReadMessage<TMsg>();
	}

	/// <summary>System message ids; the game's own ids start far above these.</summary>
	public class MsgType
	{
		public const short Connect = 1;
		public const short Disconnect = 2;
	}
}
