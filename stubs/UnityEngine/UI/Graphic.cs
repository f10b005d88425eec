// Stand-in for the Unity engine's UI components (UnityEngine.UI): they keep their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour
	{
	}

	[RequireComponent(typeof(RectTransform))]
	public class CanvasScaler : UIBehaviour
	{
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
	}

	/// <summary>
	/// Unlike Unity's Selectable, this one has an empty body: no interactable flag, navigation or
	/// colour transitions.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
	}
}
