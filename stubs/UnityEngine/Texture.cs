// Stand-in for the Unity engine's textures: they keep their size and pixels and draw nothing. A texture
// loaded from an image under Assets/Resources holds the decoded image (StbImageSharp); PackTextures lays the
// textures out in rows, copies their pixels there and gives their places, as Unity's does.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		/// <summary>RGBA, 4 bytes a pixel, rows from the bottom up (GetPixel(0, 0) is the bottom left).</summary>
		internal byte[] myPixels = new byte[4];

		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			myPixels = new byte[width * height * 4];
		}

		/// <summary>Decodes an image file, whose rows run from the top.</summary>
		internal void load(string file)
		{
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			myPixels = ImageConversion.flipRows(image.Data, width, height);
		}

		public void SetPixel(int x, int y, Color color)
		{
			Color32 c = color;
			int at = (y * width + x) * 4;
			myPixels[at] = c.r;
			myPixels[at + 1] = c.g;
			myPixels[at + 2] = c.b;
			myPixels[at + 3] = c.a;
		}

		public void Apply()
		{
		}

		/// <summary>Places the textures in rows no wider than maximumAtlasSize, resizes this texture to hold
		/// them (powers of two), copies their pixels in and returns each one's place in it, in 0..1 units, in
		/// the input order.</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			List<Rect> places = new List<Rect>();
			int x = 0;
			int y = 0;
			int rowHeight = 0;
			int usedWidth = 1;
			foreach (Texture2D texture in textures)
			{
				if (x > 0 && x + texture.width > maximumAtlasSize)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				places.Add(new Rect(x, y, texture.width, texture.height));
				x += texture.width + padding;
				rowHeight = Math.Max(rowHeight, texture.height);
				usedWidth = Math.Max(usedWidth, x - padding);
			}
			width = powerOfTwo(usedWidth);
			height = powerOfTwo(y + rowHeight);
			myPixels = new byte[width * height * 4];
			for (int i = 0; i < textures.Length; i++)
			{
				int w = textures[i].width;
				for (int row = 0; row < textures[i].height; row++)
				{
					Array.Copy(textures[i].myPixels, row * w * 4, myPixels, (((int)places[i].y + row) * width + (int)places[i].x) * 4, w * 4);
				}
			}
			return places.ConvertAll(r => new Rect(r.x / width, r.y / height, r.width / width, r.height / height)).ToArray();
		}

		private static int powerOfTwo(int size)
		{
			int result = 1;
			while (result < size)
			{
				result *= 2;
			}
			return result;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}

		public void Release()
		{
		}
	}
}
