// Stand-in for the Unity engine's textures: blank placeholders that keep their size and draw nothing. A
// texture loaded from a PNG under Assets/Resources takes the PNG's size; PackTextures lays the textures out
// in rows and gives their places, as Unity's does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;

		/// <summary>Takes the size from a PNG file's header, if the file is a PNG.</summary>
		internal void readSize(string file)
		{
			byte[] head = new byte[24];
			using (FileStream stream = File.OpenRead(file))
			{
				if (stream.Read(head, 0, 24) < 24 || head[1] != 'P' || head[2] != 'N' || head[3] != 'G')
				{
					return;
				}
			}
			width = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			height = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixel(int x, int y, Color color)
		{
		}

		public void Apply()
		{
		}

		/// <summary>Places the textures in rows no wider than maximumAtlasSize, resizes this texture to hold
		/// them (powers of two) and returns each one's place in it, in 0..1 units, in the input order.</summary>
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
	}
}
