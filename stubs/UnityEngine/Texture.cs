// Stand-in for Unity's Texture, Texture2D, Texture2DArray and Sprite: pixel arrays the game can read and
// write (kept at 8 bits a channel), PNG encode/decode, sprites over a texture; nothing reaches a GPU, and ReadPixels
// reads the headless screen, which is black.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { RGBA32 = 4 }

	public class Texture : Object
	{
		protected int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		// pixels are kept at 8 bits a channel (as RGBA32) and allocated on first use
		Color32[] m_Data;
		Color32[] m_Pixels { get => m_Data ??= new Color32[Math.Max(0, m_Width * m_Height)]; set => m_Data = value; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		// a blank placeholder (what Resources and the scene builder hand out for art)
		internal Texture2D() : this(Placeholder, Placeholder) { }
		internal const int Placeholder = 512;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		/// <summary>
		/// The mipChain and linear arguments are ignored: no mip levels are made and colours are
		/// stored as given, while Unity allocates the mip chain and marks the texture as linear or
		/// sRGB.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width; m_Height = height; format = textureFormat;
		}

		internal override Object CloneObject()
		{
			var t = new Texture2D(m_Width, m_Height, format, false) { wrapMode = wrapMode, filterMode = filterMode };
			if (m_Data != null) t.m_Data = (Color32[])m_Data.Clone();
			return t;
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
			else { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
			return x + y * m_Width;
		}
		public Color GetPixel(int x, int y) => m_Width * m_Height == 0 ? Color.clear : (Color)m_Pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[x + y * m_Width] = color; }
		// row-major from the bottom row: x + y * width
		// only mip level 0 is kept
		public Color[] GetPixels(int miplevel) => GetPixels();
		public Color[] GetPixels() { var p = m_Pixels; var r = new Color[p.Length]; for (int i = 0; i < r.Length; i++) r[i] = p[i]; return r; }
		public void SetPixels(Color[] colors) { var p = m_Pixels; if (colors.Length < p.Length) throw new ArgumentException("Array size must be at least width*height"); for (int i = 0; i < p.Length; i++) p[i] = colors[i]; }
		// uploads to the GPU in Unity; the pixels here are already the texture's data
		public void Apply() { }

		// raw RGBA32 bytes, bottom row first
		public void LoadRawTextureData(byte[] data)
		{
			var p = m_Pixels;
			// Only level 0's bytes are needed here, whereas in Unity a texture made with a mip
			// chain expects the bytes of every level, so an array that passes this check can still
			// be too short there.
			if (data.Length < p.Length * 4) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
			for (int i = 0; i < p.Length; i++) p[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		}

		// the headless screen has nothing drawn on it: the region reads as opaque black
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}

		public byte[] EncodeToPNG() => Png.Encode(m_Width, m_Height, m_Pixels);
		/// <summary>
		/// Anything but a PNG that the reader below can handle gives false and leaves the texture
		/// as it was; Unity's LoadImage also reads JPG files.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (!Png.TryDecode(data, out int w, out int h, out Color32[] px)) return false;
			m_Width = w; m_Height = h; m_Pixels = px;
			return true;
		}
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }

	// 8-bit RGBA PNG writer and an 8-bit RGB/RGBA/grey reader (no palettes, no interlacing).
	static class Png
	{
		static readonly uint[] s_Crc = BuildCrc();
		static uint[] BuildCrc()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			return t;
		}
		static uint Crc(byte[] type, byte[] data)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in type) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
			foreach (byte b in data) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
		static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			BE(s, (uint)data.Length); s.Write(t, 0, 4); s.Write(data, 0, data.Length); BE(s, Crc(t, data));
		}

		public static byte[] Encode(int w, int h, Color32[] px)
		{
			var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color32 c = px[x + y * w]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			BE(ihdr, (uint)w); BE(ihdr, (uint)h); ihdr.WriteByte(8); ihdr.WriteByte(6); ihdr.WriteByte(0); ihdr.WriteByte(0); ihdr.WriteByte(0);
			Chunk(o, "IHDR", ihdr.ToArray());
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}

		public static bool TryDecode(byte[] data, out int w, out int h, out Color32[] px)
		{
			w = h = 0; px = null;
			if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
			int pos = 8, colorType = 0, depth = 0;
			var idat = new MemoryStream();
			while (pos + 8 <= data.Length)
			{
				int len = data[pos] << 24 | data[pos + 1] << 16 | data[pos + 2] << 8 | data[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int d = pos + 8;
				if (type == "IHDR")
				{
					w = data[d] << 24 | data[d + 1] << 16 | data[d + 2] << 8 | data[d + 3];
					h = data[d + 4] << 24 | data[d + 5] << 16 | data[d + 6] << 8 | data[d + 7];
					depth = data[d + 8]; colorType = data[d + 9];
					if (data[d + 12] != 0) return false;
				}
				else if (type == "IDAT") idat.Write(data, d, len);
				else if (type == "IEND") break;
				pos = d + len + 4;
			}
			int ch = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 0 ? 1 : 0;
			if (depth != 8 || ch == 0 || w <= 0 || h <= 0) return false;
			var raw = new MemoryStream();
			idat.Position = 0;
			using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			byte[] r = raw.ToArray();
			int stride = w * ch;
			if (r.Length < (stride + 1) * h) return false;
			var prev = new byte[stride];
			var cur = new byte[stride];
			px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int f = r[y * (stride + 1)];
				Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
					cur[i] = (byte)(cur[i] + add);
				}
				int row = h - 1 - y;
				for (int x = 0; x < w; x++)
				{
					int o = x * ch;
					Color32 c32 = ch == 4 ? new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]) : ch == 3 ? new Color32(cur[o], cur[o + 1], cur[o + 2], 255)
						: ch == 2 ? new Color32(cur[o], cur[o], cur[o], cur[o + 1]) : new Color32(cur[o], cur[o], cur[o], 255);
					px[x + row * w] = c32;
				}
				(prev, cur) = (cur, prev);
			}
			return true;
		}
		static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
	}

	public sealed class Texture2DArray : Texture
	{
		readonly Color32[][] m_Layers;
		public int depth { get; }
		internal Texture2DArray() : this(Texture2D.Placeholder, Texture2D.Placeholder, 1, TextureFormat.RGBA32, false, false) { }
		public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width; m_Height = height; this.depth = depth;
			m_Layers = new Color32[depth][];
		}
		public void SetPixels(Color[] colors, int arrayElement) => SetPixels(colors, arrayElement, 0);
		// mip levels are not kept: any level writes the texture itself
		public void SetPixels(Color[] colors, int arrayElement, int miplevel)
		{
			int n = m_Width * m_Height;
			if (colors.Length < n) throw new ArgumentException("Array size must be at least width*height");
			var layer = m_Layers[arrayElement] ??= new Color32[n];
			for (int i = 0; i < n; i++) layer[i] = colors[i];
		}
		// uploads to the GPU in Unity; nothing to upload here
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		internal const int PlaceholderSize = 64;

		// a blank placeholder over a blank icon-sized texture (64x64, the size of a user's avatar); Create sets its own
		internal Sprite() { texture = new Texture2D(PlaceholderSize, PlaceholderSize); rect = new Rect(0f, 0f, texture.width, texture.height); pivot = rect.size / 2f; }
		// pivot is given normalised (0..1) and kept in pixels, as Unity does
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		/// <summary>
		/// The pixelsPerUnit argument is ignored in this stub, while in Unity it sets how many
		/// texture pixels make one world unit for the sprite's size.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
		internal override Object CloneObject() => new Sprite { texture = texture, rect = rect, pivot = pivot };
	}
}
