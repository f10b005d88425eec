// Stand-in for the Unity engine's Input: mouse, keys and typed text, fed by the player stand-in through
// StandIn.InputFeed. What is fed is applied when the next frame starts; the Down/Up states and the typed
// text last that one frame. The mouse wheel never turns.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly List<Action> ourQueue = new List<Action>();
		private static readonly HashSet<KeyCode> ourHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> ourDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> ourUp = new HashSet<KeyCode>();
		private static string ourInputString = "";
		private static Vector3 ourMousePosition;

		/// <summary>In screen pixels, origin at the bottom left.</summary>
		public static Vector3 mousePosition
		{
			get { return ourMousePosition; }
		}

		/// <summary>The characters typed this frame: "\b" for Backspace, "\n" for Return.</summary>
		public static string inputString
		{
			get { return ourInputString; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		/// <summary>A key or mouse button went down this frame.</summary>
		public static bool anyKeyDown
		{
			get { return ourDown.Count > 0; }
		}

		public static bool GetKey(KeyCode key)
		{
			return ourHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return ourDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return ourUp.Contains(key);
		}

		/// <summary>0 left, 1 right, 2 middle.</summary>
		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		internal static void enqueue(Action change)
		{
			ourQueue.Add(change);
		}

		internal static void setMousePosition(Vector3 position)
		{
			ourMousePosition = position;
		}

		internal static void setKey(KeyCode key, bool down)
		{
			if (down && ourHeld.Add(key))
			{
				ourDown.Add(key);
				if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
				{
					ourInputString += "\n";
				}
				else if (key == KeyCode.Backspace)
				{
					ourInputString += "\b";
				}
			}
			else if (!down && ourHeld.Remove(key))
			{
				ourUp.Add(key);
			}
		}

		internal static void type(string text)
		{
			ourInputString += text;
		}

		/// <summary>Applies what was fed since the last frame.</summary>
		internal static void beginFrame()
		{
			foreach (Action change in ourQueue.ToArray())
			{
				change();
			}
			ourQueue.Clear();
		}

		internal static void endFrame()
		{
			ourDown.Clear();
			ourUp.Clear();
			ourInputString = "";
		}
	}
}
