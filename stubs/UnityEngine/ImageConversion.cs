// Stand-in for the Unity engine's ImageConversion: textures hold no pixels here, so a PNG comes out blank.
using System;
using System.IO;

namespace UnityEngine
{
	public static class ImageConversion
	{
		/// <summary>A blank (transparent) PNG of the texture's size.</summary>
		public static byte[] EncodeToPNG(Texture2D tex)
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			putInt(header, 0, tex.width);
			putInt(header, 4, tex.height);
			header[8] = 8;
			header[9] = 6;
			writeChunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using (System.IO.Compression.ZLibStream zlib = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + tex.width * 4];
				for (int y = 0; y < tex.height; y++)
				{
					zlib.Write(row, 0, row.Length);
				}
			}
			writeChunk(png, "IDAT", pixels.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void putInt(byte[] bytes, int at, int value)
		{
			bytes[at] = (byte)(value >> 24);
			bytes[at + 1] = (byte)(value >> 16);
			bytes[at + 2] = (byte)(value >> 8);
			bytes[at + 3] = (byte)value;
		}

		private static void writeChunk(Stream png, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			putInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, chunk, 8, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			putInt(chunk, 8 + data.Length, (int)~crc);
			png.Write(chunk, 0, chunk.Length);
		}
	}
}
