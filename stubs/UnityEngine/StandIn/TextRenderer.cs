// Part of the Unity engine stand-in, with no Unity counterpart: the text renderer. list() tells what the
// current frame would show: every active object with an enabled renderer, UI graphic, text or collider, in
// hierarchy order (the loaded scenes, then the DontDestroyOnLoad objects), with its name, its class (the
// first game script on it, else the first engine script or component), its rectangle in screen pixels
// (origin bottom left; world objects through Camera.main, UI on an overlay canvas as laid out) and its text;
// then what the frame's OnGUI drew (GUI.Label's text and rect, GUI.DrawTexture's rect) under the object and
// class of the behaviour that drew it.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static class TextRenderer
	{
		public sealed class Item
		{
			public GameObject gameObject;
			public string className;
			public Rect rect;
			public string text;

			public override string ToString()
			{
				string line = string.Format(CultureInfo.InvariantCulture, "{0} [{1}] {2:0},{3:0} {4:0}x{5:0}", gameObject.name, className, rect.x, rect.y, rect.width, rect.height);
				return text == null ? line : line + " \"" + text.Replace("\n", "\\n") + "\"";
			}
		}

		public static List<Item> list()
		{
			List<Item> items = new List<Item>();
			List<Scene> scenes = new List<Scene>();
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				scenes.Add(SceneManager.GetSceneAt(i));
			}
			scenes.Add(SceneManager.dontDestroyOnLoadScene);
			foreach (Scene scene in scenes)
			{
				foreach (GameObject root in scene.GetRootGameObjects())
				{
					collect(root.transform, items);
				}
			}
			items.AddRange(GUI.myDrawn);
			return items;
		}

		/// <summary>The list, one item a line.</summary>
		public static string describe()
		{
			StringBuilder text = new StringBuilder();
			foreach (Item item in list())
			{
				text.Append(item).Append('\n');
			}
			return text.ToString();
		}

		private static void collect(Transform transform, List<Item> items)
		{
			GameObject go = transform.gameObject;
			if (!go.activeInHierarchy)
			{
				return;
			}
			Item item = describe(go);
			if (item != null)
			{
				items.Add(item);
			}
			foreach (Transform child in transform.childrenList.ToArray())
			{
				collect(child, items);
			}
		}

		private static Item describe(GameObject go)
		{
			Component shown = null;
			bool hasWorldBox = false;
			Bounds world = default(Bounds);
			foreach (Component c in go.componentsList)
			{
				Bounds box;
				if (c is Renderer r && r.enabled)
				{
					box = r.bounds;
				}
				else if (c is Collider collider && collider.enabled)
				{
					box = collider.bounds;
				}
				else if (c is Graphic g && g.enabled || c is TextMesh)
				{
					shown = shown ?? c;
					continue;
				}
				else
				{
					continue;
				}
				shown = shown ?? c;
				if (hasWorldBox)
				{
					world.Encapsulate(box);
				}
				else
				{
					world = box;
					hasWorldBox = true;
				}
			}
			if (shown == null)
			{
				return null;
			}
			Item item = new Item { gameObject = go, className = className(go) ?? shown.GetType().Name };
			TMP_InputField field = go.GetComponent<TMP_InputField>();
			TMP_Text tmp = go.GetComponent<TMP_Text>();
			TextMesh textMesh = go.GetComponent<TextMesh>();
			item.text = field != null ? field.text : tmp != null ? tmp.text : textMesh?.text;
			Canvas canvas = go.GetComponentInParent<Canvas>();
			if (!hasWorldBox && go.transform is RectTransform rect)
			{
				world = Collider.worldBounds(rect, new Bounds(rect.rect.center, rect.rect.size));
				if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				{
					item.rect = Rect.MinMaxRect(world.min.x, world.min.y, world.max.x, world.max.y);
					return item;
				}
			}
			item.rect = toScreen(world);
			return item;
		}

		/// <summary>The first game script on the object, else the first engine script, else null.</summary>
		private static string className(GameObject go)
		{
			MonoBehaviour engineScript = null;
			foreach (Component c in go.componentsList)
			{
				if (c is MonoBehaviour script)
				{
					if (c.GetType().Assembly != typeof(Object).Assembly)
					{
						return c.GetType().Name;
					}
					engineScript = engineScript ?? script;
				}
			}
			return engineScript?.GetType().Name;
		}

		private static Rect toScreen(Bounds world)
		{
			Camera camera = Camera.main;
			Vector3 lo = world.min;
			Vector3 hi = world.max;
			Vector3 first = camera.WorldToScreenPoint(lo);
			Rect rect = Rect.MinMaxRect(first.x, first.y, first.x, first.y);
			for (int i = 1; i < 8; i++)
			{
				Vector3 p = camera.WorldToScreenPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z));
				rect = Rect.MinMaxRect(Mathf.Min(rect.xMin, p.x), Mathf.Min(rect.yMin, p.y), Mathf.Max(rect.xMax, p.x), Mathf.Max(rect.yMax, p.y));
			}
			return rect;
		}
	}
}
