using System.IO;
using ni;
using ni.game.gameresources.events;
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
