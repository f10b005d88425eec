// Stand-in for the Unity engine's ImageConversion: a texture's pixels encoded as a PNG (StbImageWriteSharp).
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(Texture2D tex)
		{
			MemoryStream png = new MemoryStream();
			new ImageWriter().WritePng(flipRows(tex.myPixels, tex.width, tex.height), tex.width, tex.height, ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}

		/// <summary>RGBA pixels with their rows in the other order: an image file's rows run from the top, a
		/// texture's from the bottom.</summary>
		internal static byte[] flipRows(byte[] pixels, int width, int height)
		{
			byte[] flipped = new byte[pixels.Length];
			for (int row = 0; row < height; row++)
			{
				Array.Copy(pixels, row * width * 4, flipped, (height - 1 - row) * width * 4, width * 4);
			}
			return flipped;
		}
	}
}
