using System.IO;
using ni;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.gameresources.events;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// The game as the player stand-in runs it, booted once for the whole test run (the game's services
	/// are static). Tests that drive it belong to the "Game" collection and start from the main menu.
	/// </summary>
	public static class Game
	{
		private static Player.Player myPlayer;
		private static readonly StringWriter myTranscript = new StringWriter();

		public static Player.Player player
		{
			get
			{
				if (myPlayer == null)
				{
					UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests-saves-" + System.Guid.NewGuid());
					myPlayer = new Player.Player(myTranscript);
					myPlayer.boot();
					myPlayer.frames(120);
				}
				return myPlayer;
			}
		}

		/// <summary>Runs the commands and returns what the player printed for them.</summary>
		public static string run(params string[] commands)
		{
			Player.Player p = player;
			int start = myTranscript.GetStringBuilder().Length;
			foreach (string command in commands)
			{
				p.execute(command);
			}
			return myTranscript.ToString().Substring(start);
		}

		/// <summary>Back to the main menu, as its button's action does, and lets the load finish.</summary>
		public static void toMainMenu()
		{
			Player.Player p = player;
			Core.eventRouter.fireEvent(new ActionEvent("GOTO_MENU"));
			p.frames(120);
		}

		/// <summary>From the main menu, as the map's level button does; 2 s later the level waits for its first click.</summary>
		public static void playLevel1()
		{
			toMainMenu();
			Core.eventRouter.fireEvent(new ActionEvent("PLAY_LEVEL_1"));
			run("wait 2");
		}

		/// <summary>From the main menu through the map to level 3 and its first click.</summary>
		public static void startLevel3()
		{
			toMainMenu();
			run("click PlayButton", "wait 2", "click Level3Button", "wait 3", "click 640 400", "wait 1");
		}

		public static int variable(string name)
		{
			return TypeConvert.asInt(Core.logicManager.getVariable(Str.create(name)).getValue());
		}

		/// <summary>The mesh animator of the level's entity of that object name.</summary>
		public static MeshAnimator animator(string objName)
		{
			Entity entity = NameComponent.findEntity(Str.create(objName));
			return entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
		}
	}

	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection : ICollectionFixture<GameCollection.Leaving>
	{
		/// <summary>
		/// Disposed after the game's tests: lifts the pause a level may have left, so the tests
		/// after them find the gameplay clock running.
		/// </summary>
		public class Leaving : System.IDisposable
		{
			public void Dispose()
			{
				ni.time.TimeManager.setPause(false);
			}
		}
	}
}
