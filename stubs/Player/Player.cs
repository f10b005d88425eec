// Stand-in for Unity's player, the host's part and no more: it creates the first scene and a GameObject
// holding the class that Config/sysConfig names in bootManagerClass, then runs frames on typed commands
// (see README.md). Tests drive the same loop through this class.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	public class Player
	{
		public const string SYS_CONFIG = "Assets/Resources/Common/Config/sysConfig.txt";

		private readonly TextWriter myOut;
		private bool myQuit;

		public Player(TextWriter output)
		{
			myOut = output;
		}

		/// <summary>The first scene: a GameObject holding the boot class that sysConfig names.</summary>
		public MonoBehaviour boot()
		{
			string typeName = readBootManagerClass();
			Type type = Type.GetType(typeName + ", Assembly-CSharp", true);
			GameObject go = new GameObject(type.Name);
			return (MonoBehaviour)go.AddComponent(type);
		}

		private static string readBootManagerClass()
		{
			string text;
			using (StreamReader reader = new StreamReader(SYS_CONFIG, Encoding.UTF8, true))
			{
				text = reader.ReadToEnd();
			}
			using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				return doc.RootElement.GetProperty("bootManagerClass").GetString();
			}
		}

		/// <summary>Runs the commands of a reader, one a line, until quit or the end of input.</summary>
		public void run(TextReader input)
		{
			string line;
			while (!myQuit && (line = input.ReadLine()) != null)
			{
				execute(line);
			}
			quit();
		}

		public void execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			myOut.WriteLine("> " + line);
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "wait":
					frames((int)Math.Round(parse(rest) * 60f));
					break;
				case "frames":
					frames((int)parse(rest));
					break;
				case "move":
				{
					Vector2 p = point(rest);
					InputFeed.moveMouse(p.x, p.y);
					frames(1);
					break;
				}
				case "click":
					click(rest, 0);
					break;
				case "rclick":
					click(rest, 1);
					break;
				case "drag":
					drag(rest);
					break;
				case "key":
					key(rest);
					break;
				case "type":
					InputFeed.type(rest);
					frames(1);
					press(KeyCode.Return);
					break;
				case "focus":
					Engine.focus(rest != "off");
					frames(1);
					break;
				case "screen":
					myOut.Write(TextRenderer.describe());
					break;
				case "quit":
					quit();
					break;
				default:
					myOut.WriteLine("unknown command: " + words[0]);
					break;
			}
		}

		public void frames(int count)
		{
			for (int i = 0; i < count && !myQuit; i++)
			{
				Engine.step();
				myOut.Flush();
			}
		}

		private void click(string spec, int button)
		{
			string target;
			KeyCode[] modifiers = modifiersOf(spec, out target);
			if (modifiers == null)
			{
				return;
			}
			Vector2 p;
			string[] parts = target.Split(' ');
			float x;
			if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
			{
				p = point(target);
			}
			else
			{
				// The collider of the object, or else of the part that draws it (a button's mesh is a
				// child object holding the collider).
				Collider found = null;
				foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
				{
					if (c.enabled && (c.gameObject.name == target || c.transform.parent != null && c.transform.parent.name == target))
					{
						found = c;
					}
				}
				if (found == null)
				{
					myOut.WriteLine("no active object with a collider named " + target);
					return;
				}
				p = screenPointOf(found);
			}
			hold(modifiers, true);
			InputFeed.moveMouse(p.x, p.y);
			InputFeed.mouseButton(button, true);
			frames(1);
			InputFeed.mouseButton(button, false);
			frames(1);
			hold(modifiers, false);
			frames(1);
		}

		/// <summary>
		/// Left button down at the first point for a frame, the mouse moved to the second point in
		/// ten frames while it is held, then released, and one more frame. Modifiers are held throughout.
		/// </summary>
		private void drag(string spec)
		{
			string points;
			KeyCode[] modifiers = modifiersOf(spec, out points);
			if (modifiers == null)
			{
				return;
			}
			hold(modifiers, true);
			string[] xy = points.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Vector2 from = new Vector2(parse(xy[0]), parse(xy[1]));
			Vector2 to = new Vector2(parse(xy[2]), parse(xy[3]));
			InputFeed.moveMouse(from.x, from.y);
			InputFeed.mouseButton(0, true);
			frames(1);
			for (int i = 1; i <= 10; i++)
			{
				Vector2 p = Vector2.Lerp(from, to, i / 10f);
				InputFeed.moveMouse(p.x, p.y);
				frames(1);
			}
			InputFeed.mouseButton(0, false);
			frames(1);
			hold(modifiers, false);
			frames(1);
		}

		/// <summary>The screen point of a collider's centre, through the camera that renders its layer.</summary>
		private static Vector2 screenPointOf(Collider collider)
		{
			Camera camera = Camera.main;
			foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
			{
				if ((c.cullingMask & (1 << collider.gameObject.layer)) != 0 && c.targetTexture == null)
				{
					camera = c;
				}
			}
			return camera.WorldToScreenPoint(collider.bounds.center);
		}

		private void key(string spec)
		{
			string name;
			KeyCode[] modifiers = modifiersOf(spec, out name);
			if (modifiers == null)
			{
				return;
			}
			KeyCode key;
			if (!Enum.TryParse(name, true, out key))
			{
				myOut.WriteLine("unknown key: " + name);
				return;
			}
			hold(modifiers, true);
			press(key);
			hold(modifiers, false);
			frames(1);
		}

		/// <summary>
		/// The modifiers that prefix a command's argument ("ctrl+", "alt+", "shift+"), and the rest;
		/// null (with a message) for an unknown one.
		/// </summary>
		private KeyCode[] modifiersOf(string spec, out string rest)
		{
			string[] parts = spec.Split('+');
			KeyCode[] modifiers = new KeyCode[parts.Length - 1];
			for (int i = 0; i < parts.Length - 1; i++)
			{
				switch (parts[i].Trim().ToLowerInvariant())
				{
					case "ctrl": modifiers[i] = KeyCode.LeftControl; break;
					case "alt": modifiers[i] = KeyCode.LeftAlt; break;
					case "shift": modifiers[i] = KeyCode.LeftShift; break;
					default: myOut.WriteLine("unknown modifier: " + parts[i]); rest = null; return null;
				}
			}
			rest = parts[parts.Length - 1].Trim();
			return modifiers;
		}

		private static void hold(KeyCode[] modifiers, bool down)
		{
			foreach (KeyCode m in modifiers)
			{
				InputFeed.key(m, down);
			}
		}

		private void press(KeyCode key)
		{
			InputFeed.key(key, true);
			frames(1);
			InputFeed.key(key, false);
			frames(1);
		}

		public void quit()
		{
			if (!myQuit)
			{
				Engine.quit();
				myQuit = true;
				myOut.Flush();
			}
		}

		private static float parse(string s)
		{
			return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static Vector2 point(string s)
		{
			string[] xy = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return new Vector2(parse(xy[0]), parse(xy[1]));
		}
	}
}
