// Stand-in for the Unity engine: an image; nothing renders here, so its pixels stay black
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private readonly int m_width;
		private readonly int m_height;

		public Texture2D()
		{
		}

		/// <summary>
		/// In this stub the format and mipmap arguments are ignored and only the size is kept.
		/// Unity builds the texture in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
		}

		// Reads from RenderTexture.active, which holds no pixels here.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Unity uploads the changed pixels to the graphics card; this stub does nothing.
		/// </summary>
		public void Apply(bool updateMipmaps)
		{
		}

		// A black RGB image of the texture's size.
		public byte[] EncodeToPNG()
		{
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				z.Write(new byte[(m_width * 3 + 1) * m_height]);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			WriteInt(header, 0, m_width);
			WriteInt(header, 4, m_height);
			header[8] = 8;	// bits per channel
			header[9] = 2;	// RGB
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(MemoryStream png, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			WriteInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++)
				chunk[4 + i] = (byte)type[i];
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteInt(chunk, data.Length + 8, (int)~crc);
			png.Write(chunk);
		}

		private static void WriteInt(byte[] buffer, int at, int value)
		{
			buffer[at] = (byte)(value >> 24);
			buffer[at + 1] = (byte)(value >> 16);
			buffer[at + 2] = (byte)(value >> 8);
			buffer[at + 3] = (byte)value;
		}
	}
}
