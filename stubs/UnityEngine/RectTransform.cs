// Stand-in for the Unity engine's RectTransform: a Transform with a size and a pivot. It takes the place of
// the Transform when a UI component is added (see RequireComponent) or when a GameObject is made with it.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		/// <summary>In local space: the size placed around the pivot.</summary>
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
