// Stand-in for the Unity engine's Input: mouse, keys and typed text, fed by the player stand-in through
// StandIn.InputFeed. What is fed is applied when the next frame starts; the Down/Up states and the typed
// text last that one frame. The mouse wheel never turns.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly List<Action> myQueue = new List<Action>();
		private static readonly HashSet<KeyCode> myHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> myDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> myUp = new HashSet<KeyCode>();
		private static string myInputString = "";
		private static Vector3 myMousePosition;

		/// <summary>In screen pixels, origin at the bottom left.</summary>
		public static Vector3 mousePosition
		{
			get { return myMousePosition; }
		}

		/// <summary>The characters typed this frame: "\b" for Backspace, "\n" for Return.</summary>
		public static string inputString
		{
			get { return myInputString; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		/// <summary>A key or mouse button went down this frame.</summary>
		public static bool anyKeyDown
		{
			get { return myDown.Count > 0; }
		}

		public static bool GetKey(KeyCode key)
		{
			return myHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return myDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return myUp.Contains(key);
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
			myQueue.Add(change);
		}

		internal static void setMousePosition(Vector3 position)
		{
			myMousePosition = position;
		}

		internal static void setKey(KeyCode key, bool down)
		{
			if (down && myHeld.Add(key))
			{
				myDown.Add(key);
				if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
				{
					myInputString += "\n";
				}
				else if (key == KeyCode.Backspace)
				{
					myInputString += "\b";
				}
			}
			else if (!down && myHeld.Remove(key))
			{
				myUp.Add(key);
			}
		}

		internal static void type(string text)
		{
			myInputString += text;
		}

		/// <summary>Applies what was fed since the last frame.</summary>
		internal static void beginFrame()
		{
			foreach (Action change in myQueue.ToArray())
			{
				change();
			}
			myQueue.Clear();
		}

		internal static void endFrame()
		{
			myDown.Clear();
			myUp.Clear();
			myInputString = "";
		}
	}
}
