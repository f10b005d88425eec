// Stand-in for the Unity engine's Sprite: a blank placeholder with the size of its texture.
namespace UnityEngine
{
	/// <summary>A whole texture as a sprite: pivot at its centre, 100 pixels a unit (Unity's import defaults).</summary>
	public class Sprite : Object
	{
		internal Texture2D myTexture;

		public float pixelsPerUnit
		{
			get { return 100f; }
		}

		public Rect rect
		{
			get { return myTexture == null ? new Rect(0f, 0f, 1f, 1f) : new Rect(0f, 0f, myTexture.width, myTexture.height); }
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
		}
	}
}
