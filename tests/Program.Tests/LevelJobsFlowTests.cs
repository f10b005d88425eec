using dracula;
using ni;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.logic.workqueue;
using ni.time;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Level 2 played through the player, from the map's Level2Button: its foreword dialog and
	/// afterword comics, the tutorial script, the lamp's idle flicker and its light near a worker,
	/// the plank recipe made from the HUD and the sign it lights, the shops' indicators and upgrades, the boosters of the
	/// HUD's slots 6 and 7 and the achievement they bring. A test clicks at most four times in the level, so the five-clicks achievement of the
	/// current player never pops up in the middle of it.
	/// </summary>
	[Collection("Game")]
	public class LevelJobsFlowTests
	{
		[Fact]
		public void theForewordDialogPlaysBeforeTheLevelWaitsForItsFirstClick()
		{
			playLevel2();
			Assert.Contains("\"The shops need planks.\"", Game.run("screen"));
			Assert.False(DraculaBootManager.myWaitForFirstClick);

			Assert.Contains("\"Then let the sawmill work!\"", Game.run("click NextButton", "wait 1", "screen"));
			string level = Game.run("click NextButton", "wait 1", "screen");
			Assert.DoesNotContain("sawmill work", level);
			Assert.Contains("\"Click to continue\"", level);
			Assert.True(DraculaBootManager.myWaitForFirstClick);
			Assert.True(TimeManager.isPaused);
		}

		[Fact]
		public void theTutorialDarkensTheLevelAndPointsAtTheStoneUntilItIsCleared()
		{
			startLevel2();
			Assert.Contains("MA: tutorialarrow", Game.run("screen"));
			Assert.Equal(SystemConstants.DarkenHSLALightness, Game.animator("sawmill").getHSLA().z);

			Game.run("click MA: stone", "wait 1");
			string cleared = Game.run("screen");
			Assert.DoesNotContain("MA: tutorialarrow", cleared);
			Assert.DoesNotContain("MA: stone", cleared);
			Assert.NotEqual(SystemConstants.DarkenHSLALightness, Game.animator("sawmill").getHSLA().z);
			Assert.Equal(15, Game.variable("gold"));
			// The stone's setSelectorByName marks the three shops.
			Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(cleared, "MA: selectareaSmall").Count);
		}

		[Fact]
		public void theLampFlickersWhileIdleAndLightsUpWhileTheWorkerPasses()
		{
			startLevel2();
			Assert.True(lampShows("idle2", 5));
			Game.run("click MA: sawmill");
			Assert.True(lampShows("idle1", 3));
		}

		[Fact]
		public void theSawmillsWoodOpensThePlankRecipeWhichTheHudMakesAndTheSignShowsIt()
		{
			// Level 2 twice: what the first one bound must have left with it.
			playLevel2();
			startLevel2();
			Game.run("click MA: sawmill", "wait 17");
			Assert.Equal(10, Game.variable("wood"));
			Assert.Matches("CraftText .* \"Plank\"", Game.run("screen"));
			Assert.Equal("idle0", Game.animator("sign").getCurrentSequenceName().String);

			int errors = Core.errorManager.getAllExceptions().Count;
			string made = Game.run("click CraftButton", "wait 1", "screen");
			Assert.DoesNotContain("\"Plank\"", made);
			Assert.Equal(1, Game.variable("plank"));
			Assert.Equal(5, Game.variable("wood"));
			// The sign's autoCheckCost: a plank in stock lights it.
			Assert.Equal("idle1", Game.animator("sign").getCurrentSequenceName().String);
			Assert.Equal(errors, Core.errorManager.getAllExceptions().Count);
		}

		[Fact]
		public void anAffordableShopShowsItsReadyIndicatorAndTheWorkerUpgradesIt()
		{
			startLevel2();
			Game.run("click MA: sawmill", "wait 17");
			Assert.Equal("idle0", indicator("shop3").getCurrentSequenceName().String);
			Game.run("click CraftButton", "wait 1");
			Assert.Equal("idle1", indicator("shop3").getCurrentSequenceName().String);

			Game.run("click MA: sawmillshop", "wait 12");
			Assert.Equal("idle1", Game.animator("shop3").getCurrentSequenceName().String);
			Assert.Equal(1, Game.variable("shops"));
			Assert.Contains("MA: houseupgradeready", Game.run("screen"));
		}

		[Fact]
		public void theWorkerBoosterOfTheHudAddsAWorkerUntilItsTimerRunsOut()
		{
			startLevel2();
			Game.run("wait 30");
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(Str.create("worker")));

			Assert.Matches("TimerText6 .* \"29\"", Game.run("click BonusButton6", "wait 1", "screen"));
			Assert.Equal(2, UnitWorkQueue.getWorkersAtBaseCount(Str.create("worker")));

			Assert.DoesNotContain("TimerText6", Game.run("wait 30", "screen"));
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(Str.create("worker")));
		}

		[Fact]
		public void aWorkerStillOutWhenTheLevelUnloadsIsNotCountedAfterIt()
		{
			startLevel2();
			Game.run("click MA: sawmill", "wait 2");
			Assert.Equal(1, UnitWorkQueue.getWorkersOutOfBaseCount(Str.create("worker")));

			Game.toMainMenu();
			Assert.Equal(0, UnitWorkQueue.getWorkersOutOfBaseCount(Str.create("worker")));
		}

		[Fact]
		public void theLevelUpBoosterUpgradesTheThreeShopsAndUnlocksTheBuilder()
		{
			// A new player, who has won no achievement yet.
			Game.toMainMenu();
			Game.run("click ChangePlayerButton", "wait 1", "click CreatePlayerButton", "wait 2", "type Bram", "click OkButton", "wait 1", "click BackButton", "wait 1");
			Game.run("click PlayButton", "wait 2", "click Level2Button", "wait 7", "click 640 450", "wait 31");

			string popup = Game.run("click BonusButton7", "wait 3", "screen");
			Assert.Equal(3, Game.variable("shops"));
			Assert.Contains("\"Builder\"", popup);
			Assert.Contains("\"Collected: 1/2\"", popup);

			Game.toMainMenu();
			Game.run("click ChangePlayerButton", "wait 1", "click DeletePlayerButton", "wait 1", "click YesButton", "wait 1", "click BackButton", "wait 1");
		}

		[Fact]
		public void aWonLevelShowsItsAfterwordComicsBeforeTheWinPopup()
		{
			startLevel2();
			string comics = Game.run("key alt+F", "wait 3", "screen");
			Assert.Contains("\"The shops are open.\"", comics);
			Assert.Contains("\"1/2\"", comics);
			Assert.Contains("\"The village sleeps well.\"", Game.run("click NextButton", "wait 1", "screen"));

			string won = Game.run("click SkipButton", "wait 1", "screen");
			Assert.DoesNotContain("\"The village sleeps well.\"", won);
			Assert.Contains("\"Level completed!\"", won);
		}

		/// <summary>From the main menu through the map; 2 s later the foreword dialog is up.</summary>
		private static void playLevel2()
		{
			Game.toMainMenu();
			Game.run("click PlayButton", "wait 2", "click Level2Button", "wait 2");
		}

		/// <summary>The dialog's two 3 s frames played out, then the first click.</summary>
		private static void startLevel2()
		{
			playLevel2();
			Game.run("wait 5", "click 640 450", "wait 1");
		}

		/// <summary>Runs frames until the lamp plays that sequence, for at most that many seconds.</summary>
		private static bool lampShows(string sequence, int seconds)
		{
			for (int i = 0; i < seconds * 60; i++)
			{
				Game.player.frames(1);
				if (Game.animator("lamp").getCurrentSequenceName().String == sequence)
				{
					return true;
				}
			}
			return false;
		}

		private static MeshAnimator indicator(string objName)
		{
			return Game.animator(objName).getReferencePart(Str.create("buildingIndicator"));
		}
	}
}
