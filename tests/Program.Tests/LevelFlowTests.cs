using System.IO;
using System.Threading;
using dracula;
using ni;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.gameresources.events;
using ni.time;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Level 1 played through the player: the map's PLAY_LEVEL_1 action loads it, the first click
	/// starts it, a click on the sawmill sends the worker for wood, and 20 wood wins it.
	/// </summary>
	[Collection("Game")]
	public class LevelFlowTests
	{
		/// <summary>A worker's trip: about 4 s there, 3 s of work and 4 s back.</summary>
		private const string TRIP = "wait 13";

		[Fact]
		public void theLevelLoadsPausedUntilTheFirstClick()
		{
			Game.playLevel1();

			Assert.True(LevelObject.getLevelObject() is DraculaLevel);
			Assert.True(DraculaBootManager.myWaitForFirstClick);
			Assert.True(TimeManager.isPaused);
			Assert.Contains("MA: sawmill", Game.run("screen"));

			Game.run("click 640 400", "wait 1");
			Assert.False(DraculaBootManager.myWaitForFirstClick);
			Assert.False(TimeManager.isPaused);
		}

		[Fact]
		public void aClickOnTheSawmillSendsTheWorkerWhoBringsTheWoodBack()
		{
			Game.playLevel1();
			Game.run("click 640 400", "wait 1");
			Assert.Equal(10, Game.variable("gold"));

			Game.run("click MA: sawmill", "wait 1");
			// The cost is paid when the work is queued, the wood only when the worker is back.
			Assert.Equal(5, Game.variable("gold"));
			Assert.Equal(0, Game.variable("wood"));
			Assert.Contains("MA: arrowapply", Game.run("screen"));

			// At work: the sawmill shows the worker's progress bar.
			Game.run("wait 4");
			Entity sawmill = Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("sawmill"))[0];
			ProgressBarControl bar = sawmill.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard[Str.create("workProgressBar")] as ProgressBarControl;
			Assert.True(bar != null && bar.gameObject.activeInHierarchy);
			Game.run("wait 8");
			Assert.Equal(10, Game.variable("wood"));
		}

		[Fact]
		public void aRightClickOnQueuedWorkCancelsItAndRefundsItsCost()
		{
			Game.playLevel1();
			Game.run("click 640 400", "wait 1", "click MA: sawmill");
			Assert.Equal(5, Game.variable("gold"));

			Game.run("rclick MA: sawmill", TRIP);
			Assert.Equal(10, Game.variable("gold"));
			Assert.Equal(0, Game.variable("wood"));
		}

		[Fact]
		public void theInfoPopupOfAnObjectWithoutDescriptionDropsThePreviousOne()
		{
			// Level 3's mill has a description; its lamp has none.
			Game.startLevel3();
			Assert.Contains("\"The mill waits for gold.\"", Game.run("move 573 263", "wait 2", "screen"));
			Assert.DoesNotContain("The mill waits", Game.run("move 1040 267", "wait 2", "screen"));
		}

		[Fact]
		public void losingTheFocusInARunningLevelOpensThePauseWindow()
		{
			Game.playLevel1();
			Game.run("click 640 400", "wait 1");
			string paused = Game.run("focus off", "wait 1", "focus on", "screen");
			Assert.Contains("\"Pause\"", paused);
			Assert.True(TimeManager.isPaused);
			Game.run("click ContinueButton", "wait 1");
			Assert.False(TimeManager.isPaused);
		}

		[Fact]
		public void twentyWoodWinsTheLevelAndSavesItsStars()
		{
			Game.playLevel1();
			Game.run("click 640 400", "wait 1", "click MA: sawmill", TRIP, "click MA: sawmill", TRIP);
			Assert.Equal(20, Game.variable("wood"));
			Assert.True(LevelObject.getLevelObject().isCompleted());
			Assert.True(((EELevelObject)LevelObject.getLevelObject()).getTask(0).isComplete());

			// The stars are saved on the async thread; the win popup follows 1.5 s later.
			Game.run("wait 3");
			string key = "\"" + Core.getCurrentGameplayMode() + "_STARS_LEVEL_1\": 3";
			bool saved = false;
			for (int i = 0; i < 250 && !saved; i++)
			{
				Thread.Sleep(20);
				foreach (string file in Directory.GetFiles(Core.APPLICATION_SAVES_PATH))
				{
					saved |= File.ReadAllText(file).Contains(key);
				}
			}
			Assert.True(saved);
			Assert.Equal(3, Game.variable("lastLevelStars"));
		}
	}
}
