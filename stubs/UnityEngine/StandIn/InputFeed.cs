// Part of the Unity engine stand-in, with no Unity counterpart: how the player stand-in feeds Input. Each
// call is queued and takes effect when the next frame starts (Engine.step).
namespace UnityEngine.StandIn
{
	public static class InputFeed
	{
		/// <summary>Puts the mouse at screen pixel x, y (origin bottom left).</summary>
		public static void moveMouse(float x, float y)
		{
			Input.enqueue(() => Input.setMousePosition(new Vector3(x, y, 0f)));
		}

		/// <summary>Presses (down) or releases a mouse button: 0 left, 1 right, 2 middle.</summary>
		public static void mouseButton(int button, bool down)
		{
			key(KeyCode.Mouse0 + button, down);
		}

		/// <summary>Presses or releases a key; hold modifiers (LeftControl, LeftAlt, LeftShift) the same way.</summary>
		public static void key(KeyCode key, bool down)
		{
			Input.enqueue(() => Input.setKey(key, down));
		}

		/// <summary>Sends typed characters (Input.inputString).</summary>
		public static void type(string text)
		{
			Input.enqueue(() => Input.type(text));
		}
	}
}
