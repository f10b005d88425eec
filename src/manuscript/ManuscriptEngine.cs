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
			myScripts.Add(script);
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
			return myScripts.Count;
		}

		private static void onLevelUnLoaded(LevelUnLoadedEvent anEvent)
		{
			myScripts.Clear();
		}

		/// <summary>
		/// A step may load a level and so empty the list, or load a scene and add to it; the loop reads
		/// the list afresh each time.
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
		}
	}
}
