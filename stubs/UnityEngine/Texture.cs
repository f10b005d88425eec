// Stand-in for the Unity engine's textures: blank placeholders that keep their size and draw nothing.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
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
	}
}
