// Stands in for UnityEngine.Texture and Texture2D: a size without pixels; LoadImage reads the PNG or JPEG header.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public partial class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		/// <summary>
		/// Apply does nothing here, as there are no pixels to upload; in Unity it sends the
		/// texture's pixel changes to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		/// <summary>Takes the image's size from its PNG or JPEG header; other data gives Unity's 8x8 error image and false.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool ok = ReadSize(data, out w, out h);
			// The format is left as it was here, while Unity's LoadImage loads JPG data as RGB24
			// and PNG data as ARGB32.
			width = ok ? w : 8;
			height = ok ? h : 8;
			return ok;
		}

		internal static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24)
			{
				return false;
			}
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d[0] != 0xFF || d[1] != 0xD8)
			{
				return false;
			}
			// walk the JPEG segments to the frame header (SOF0-SOF15 but DHT, JPG and DAC)
			for (int i = 2; i + 9 < d.Length; )
			{
				if (d[i] != 0xFF)
				{
					return false;
				}
				int marker = d[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				i += 2 + (d[i + 2] << 8 | d[i + 3]);
			}
			return false;
		}

		static uint[] crcTable;

		static uint Crc(byte[] data, int start, int count)
		{
			if (crcTable == null)
			{
				var table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFF;
		}

		static void Chunk(Stream s, string type, byte[] body)
		{
			var buf = new byte[body.Length + 4];
			for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
			Buffer.BlockCopy(body, 0, buf, 4, body.Length);
			WriteInt(s, body.Length);
			s.Write(buf, 0, buf.Length);
			WriteInt(s, (int)Crc(buf, 0, buf.Length));
		}

		static void WriteInt(Stream s, int v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		/// <summary>A real PNG of that size, opaque black (the stand-in draws nothing).</summary>
		internal static byte[] EncodePng(int width, int height)
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var header = new MemoryStream();
			WriteInt(header, width);
			WriteInt(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
	}

	public static partial class Application
	{
		/// <summary>Writes a PNG of the screen's size (relative names go under persistentDataPath, as on a phone).</summary>
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			try
			{
				// The file is written at once here, while Unity writes the screenshot later, once
				// the frame has rendered.
				File.WriteAllBytes(path, Texture2D.EncodePng(Screen.width, Screen.height));
			}
			catch (Exception e)
			{
				Debug.LogError("CaptureScreenshot: " + e.Message);
			}
		}
	}
}
