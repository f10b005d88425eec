using System.Collections.Generic;
using ni.game.based;
using ni.serialization;
using ni.time;

namespace ni.manuscript
{
	/// <summary>
	/// Runs every loaded script one step a frame, in real time, and drops it once it has finished.
	/// allowExecution(false) holds them all where they are. Scripts belong to the scene they came with,
	/// so unloading a level drops them all.
	/// </summary>
	public static class ManuscriptEngine
	{
		private static readonly List<Manuscript> myScripts = new List<Manuscript>();
		/// <summary>
		/// Scripts loaded since the last step; they join the running ones after it.
		/// </summary>
		private static readonly List<Manuscript> myNewScripts = new List<Manuscript>();
		private static bool myIsExecutionAllowed = true;

		static ManuscriptEngine()
		{
			Core.jobProcessor.addFramesListener(_tick);
			Core.eventRouter.registerListener<LevelUnLoadedEvent>(onLevelUnLoaded);
		}

		/// <summary>
		/// Reads a script and starts it; its first step runs on the next frame.
		/// </summary>
		public static Manuscript loadScript(JsonSerializer serializer)
		{
			Manuscript script = new Manuscript();
			script.unSerialize(serializer);
			myNewScripts.Add(script);
			return script;
		}

		public static void allowExecution(bool isAllowed)
		{
			myIsExecutionAllowed = isAllowed;
		}

		/// <summary>
		/// Scripts still running.
		/// </summary>
		public static int getCount()
		{
			return myScripts.Count + myNewScripts.Count;
		}

		private static void onLevelUnLoaded(LevelUnLoadedEvent anEvent)
		{
			myScripts.Clear();
			myNewScripts.Clear();
		}

		/// <summary>
		/// A step may load a level and so empty the list; the loop reads the list afresh each time.
		/// Scripts loaded before or during the step wait for the next one, so the objects loaded with
		/// them are in place when they start.
		/// </summary>
		private static void _tick(float elapsed)
		{
			if (!myIsExecutionAllowed)
			{
				return;
			}
			float deltaTime = TimeManager.deltaTime;
			int i = 0;
			while (i < myScripts.Count)
			{
				Manuscript script = myScripts[i];
				if (script.execute(deltaTime))
				{
					myScripts.Remove(script);
				}
				else
				{
					i++;
				}
			}
			myScripts.AddRange(myNewScripts);
			myNewScripts.Clear();
		}
	}
}
