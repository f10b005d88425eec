namespace UnityEngine
{
	/// <summary>
	/// The game's shorthands on engine types.
	/// </summary>
	public static class UnityExtensions
	{
		/// <summary>
		/// True while the game runs, false in the editor outside play mode.
		/// </summary>
		public static bool isRuntime()
		{
			return Application.isPlaying;
		}

		public static Vector3 SetX(this Vector3 vector, float x)
		{
			vector.x = x;
			return vector;
		}

		public static Vector3 SetY(this Vector3 vector, float y)
		{
			vector.y = y;
			return vector;
		}

		public static Vector3 SetZ(this Vector3 vector, float z)
		{
			vector.z = z;
			return vector;
		}

		public static void SetY(this Transform transform, float y)
		{
			transform.position = transform.position.SetY(y);
		}

		public static void SetZ(this Transform transform, float z)
		{
			transform.position = transform.position.SetZ(z);
		}

		public static void SetLocalX(this Transform transform, float x)
		{
			transform.localPosition = transform.localPosition.SetX(x);
		}

		public static void SetLocalY(this Transform transform, float y)
		{
			transform.localPosition = transform.localPosition.SetY(y);
		}

		public static void SetLocalZ(this Transform transform, float z)
		{
			transform.localPosition = transform.localPosition.SetZ(z);
		}

		/// <summary>
		/// Puts the object and all objects below it on the layer.
		/// </summary>
		public static void setLayerDeep(this Transform transform, int layer)
		{
			transform.gameObject.layer = layer;
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).setLayerDeep(layer);
			}
		}

		/// <summary>
		/// The object's component of type T, added first if it has none.
		/// </summary>
		public static T GetOrCreate<T>(this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			if (component == null)
			{
				component = gameObject.AddComponent<T>();
			}
			return component;
		}

		public static T GetOrCreate<T>(this Component component) where T : Component
		{
			return component.gameObject.GetOrCreate<T>();
		}

		/// <summary>
		/// The grey of the same brightness (Unity's grayscale weights), with the same alpha.
		/// </summary>
		public static Color getGrayscaleColor(this Color color)
		{
			float grey = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
			return new Color(grey, grey, grey, color.a);
		}

		public static void SetWidth(this RectTransform rectTransform, float width)
		{
			rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
		}

		public static void SetHeight(this RectTransform rectTransform, float height)
		{
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
		}
	}
}
