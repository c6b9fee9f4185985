// Stand-in for UNET's NetworkWriter: writes real little-endian bytes into a growing buffer, in a wire form of
// its own (LEB128 varints for the packed integers, length+1 prefixes so null strings/arrays survive); not Unity's format.
using System;
using System.Buffers.Binary;
using System.Text;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		private byte[] buffer = new byte[64];
		private int position;

		/// <summary>Number of bytes written so far.</summary>
		public int Position => position;

		/// <summary>The written bytes, copied.</summary>
		public byte[] ToArray()
		{
			byte[] bytes = new byte[position];
			Array.Copy(buffer, bytes, position);
			return bytes;
		}

		/// <summary>The internal buffer itself; only the first Position bytes are written.</summary>
		public byte[] AsArray() => buffer;

		private Span<byte> Take(int count)
		{
			if (position + count > buffer.Length)
				Array.Resize(ref buffer, Math.Max(buffer.Length * 2, position + count));
			Span<byte> span = new Span<byte>(buffer, position, count);
			position += count;
			return span;
		}

		public void WritePackedUInt32(uint value) => WritePackedUInt64(value);

		public void WritePackedUInt64(ulong value)
		{
			while (value >= 0x80)
			{
				Write((byte)(value | 0x80));
				value >>= 7;
			}
			Write((byte)value);
		}

		public void Write(byte value) => Take(1)[0] = value;
		public void Write(sbyte value) => Take(1)[0] = (byte)value;
		public void Write(bool value) => Take(1)[0] = value ? (byte)1 : (byte)0;
		public void Write(short value) => BinaryPrimitives.WriteInt16LittleEndian(Take(2), value);
		public void Write(ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(Take(2), value);
		public void Write(int value) => BinaryPrimitives.WriteInt32LittleEndian(Take(4), value);
		public void Write(uint value) => BinaryPrimitives.WriteUInt32LittleEndian(Take(4), value);
		public void Write(long value) => BinaryPrimitives.WriteInt64LittleEndian(Take(8), value);
		public void Write(ulong value) => BinaryPrimitives.WriteUInt64LittleEndian(Take(8), value);
		public void Write(float value) => BinaryPrimitives.WriteSingleLittleEndian(Take(4), value);
		public void Write(double value) => BinaryPrimitives.WriteDoubleLittleEndian(Take(8), value);

		/// <summary>UTF-8; the length is sent as packed byte count + 1, and 0 stands for null.</summary>
		public void Write(string value)
		{
			if (value == null)
			{
				WritePackedUInt32(0);
				return;
			}
			int count = Encoding.UTF8.GetByteCount(value);
			WritePackedUInt32((uint)count + 1);
			Encoding.UTF8.GetBytes(value, Take(count));
		}

		/// <summary>The first count bytes, without a length (read back with ReadBytes(count)).</summary>
		public void Write(byte[] bytes, int count) => new ReadOnlySpan<byte>(bytes, 0, count).CopyTo(Take(count));

		/// <summary>The whole array with its length (packed count + 1, 0 for null); read back with ReadBytesAndSize.</summary>
		public void WriteBytesFull(byte[] bytes)
		{
			if (bytes == null)
			{
				WritePackedUInt32(0);
				return;
			}
			WritePackedUInt32((uint)bytes.Length + 1);
			Write(bytes, bytes.Length);
		}

		public void Write(Vector2 value) { Write(value.x); Write(value.y); }
		public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
		public void Write(Vector4 value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
		public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
		public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
		public void Write(Color32 value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
		public void Write(Rect value) { Write(value.x); Write(value.y); Write(value.width); Write(value.height); }

		/// <summary>The message's own fields, through its Serialize.</summary>
		public void Write(MessageBase msg) => msg.Serialize(this);
	}
}
