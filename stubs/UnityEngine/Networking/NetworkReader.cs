// Stand-in for UNET's NetworkReader: reads back, in order, what NetworkWriter wrote (same wire form of its own);
// reading past the end throws. It does not read Unity's own wire format.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
	public class NetworkReader
	{
		private readonly byte[] buffer;
		private readonly int length;
		private int position;

		public NetworkReader(byte[] buffer) : this(buffer, buffer.Length) { }

		internal NetworkReader(byte[] buffer, int length)
		{
			this.buffer = buffer;
			this.length = length;
		}

		public int Position => position;
		public int Length => length;

		private ReadOnlySpan<byte> Take(int count)
		{
			if (count < 0 || position + count > length)
				throw new IndexOutOfRangeException("NetworkReader: reading " + count + " bytes at " + position + " passes the end (" + length + ")");
			ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(buffer, position, count);
			position += count;
			return span;
		}

		public ulong ReadPackedUInt64()
		{
			ulong value = 0;
			for (int shift = 0; ; shift += 7)
			{
				if (shift > 63)
					throw new FormatException("NetworkReader: packed integer is too long");
				byte b = ReadByte();
				value |= (ulong)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
					return value;
			}
		}

		public uint ReadPackedUInt32()
		{
			ulong value = ReadPackedUInt64();
			if (value > uint.MaxValue)
				throw new FormatException("NetworkReader: packed value " + value + " does not fit a UInt32");
			return (uint)value;
		}

		public byte ReadByte() => Take(1)[0];
		public sbyte ReadSByte() => (sbyte)Take(1)[0];
		public bool ReadBoolean() => Take(1)[0] != 0;
		public short ReadInt16() => BinaryPrimitives.ReadInt16LittleEndian(Take(2));
		public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
		public int ReadInt32() => BinaryPrimitives.ReadInt32LittleEndian(Take(4));
		public uint ReadUInt32() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
		public long ReadInt64() => BinaryPrimitives.ReadInt64LittleEndian(Take(8));
		public ulong ReadUInt64() => BinaryPrimitives.ReadUInt64LittleEndian(Take(8));
		public float ReadSingle() => BinaryPrimitives.ReadSingleLittleEndian(Take(4));
		public double ReadDouble() => BinaryPrimitives.ReadDoubleLittleEndian(Take(8));

		/// <summary>
		/// A count of 0 gives null and n + 1 gives n UTF-8 bytes, so null and "" read back as
		/// different values here, unlike UNET, whose ReadString reads a UInt16 byte count and gives
		/// "" for zero.
		/// </summary>
		public string ReadString()
		{
			uint count = ReadPackedUInt32();
			if (count == 0)
				return null;
			return Encoding.UTF8.GetString(Take((int)(count - 1)));
		}

		public byte[] ReadBytes(int count) => Take(count).ToArray();

		public byte[] ReadBytesAndSize()
		{
			uint count = ReadPackedUInt32();
			if (count == 0)
				return null;
			return ReadBytes((int)(count - 1));
		}

		public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
		public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
		public Vector4 ReadVector4() => new Vector4(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
		public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
		public Color ReadColor() => new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
		public Color32 ReadColor32() => new Color32(ReadByte(), ReadByte(), ReadByte(), ReadByte());
		public Rect ReadRect() => new Rect(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());

		/// <summary>A new TMsg filled by its own Deserialize.</summary>
		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg msg = new TMsg();
			msg.Deserialize(this);
			return msg;
		}
	}
}
