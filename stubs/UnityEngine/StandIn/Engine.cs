// Part of the Unity engine stand-in, with no Unity counterpart: the frame loop that Unity's player runs.
// One call to step() runs one frame of 1/60 s: the input fed since the last frame (InputFeed), Start for
// new behaviours, FixedUpdate (0.02 s steps of game time), Update, LateUpdate, the overlay canvases fitted
// to the screen, OnGUI (what it draws kept for the text renderer), then the destroys asked for during the
// frame.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		private static readonly List<MonoBehaviour> myBehaviours = new List<MonoBehaviour>();
		private static readonly List<KeyValuePair<Object, float>> myDestroys = new List<KeyValuePair<Object, float>>();
		private static bool myQuit;

		/// <summary>The behaviour the frame loop is sending a message to.</summary>
		internal static MonoBehaviour myCurrent;

		internal static void register(MonoBehaviour behaviour)
		{
			myBehaviours.Add(behaviour);
		}

		internal static void scheduleDestroy(Object obj, float delay)
		{
			myDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static List<MonoBehaviour> alive()
		{
			myBehaviours.RemoveAll(b => b.myIsDestroyed);
			return new List<MonoBehaviour>(myBehaviours);
		}

		/// <summary>Runs one frame.</summary>
		public static void step()
		{
			Time.frameCount++;
			Time.deltaTime = Time.FRAME * Time.timeScale;
			Time.realtimeSinceStartup += Time.FRAME;
			Time.time += Time.deltaTime;
			Input.beginFrame();

			foreach (MonoBehaviour b in alive())
			{
				if (!b.myStarted && !b.myIsDestroyed && b.isActiveAndEnabled)
				{
					b.myStarted = true;
					b.send("Start");
				}
			}
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				sendAll("FixedUpdate");
			}
			sendAll("Update");
			sendAll("LateUpdate");
			Canvas.fitScreens();
			GUI.myDrawn.Clear();
			sendAll("OnGUI");
			processDestroys();
			Input.endFrame();
		}

		private static void sendAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in alive())
			{
				if (b.myStarted && !b.myIsDestroyed && b.isActiveAndEnabled)
				{
					myCurrent = b;
					b.send(message, args);
				}
			}
		}

		private static void processDestroys()
		{
			List<KeyValuePair<Object, float>> due = myDestroys.FindAll(d => d.Value <= Time.time);
			myDestroys.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due)
			{
				if (d.Key)
				{
					d.Key.destroyNow();
				}
			}
		}

		/// <summary>Tells every behaviour that the application gained or lost the focus.</summary>
		public static void focus(bool hasFocus)
		{
			sendAll("OnApplicationFocus", hasFocus);
		}

		/// <summary>Ends the run: OnApplicationQuit to every behaviour.</summary>
		public static void quit()
		{
			if (!myQuit)
			{
				myQuit = true;
				sendAll("OnApplicationQuit");
			}
		}
	}
}
