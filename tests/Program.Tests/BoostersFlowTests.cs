using ni;
using ni.ee;
using ni.ee.components;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Level 3's boosters played through the HUD: a slot's button starts its booster once charged, its
	/// change button moves the slot to the group's next booster, and each timed booster ends with its timer.
	/// </summary>
	[Collection("Game")]
	public class BoostersFlowTests
	{
		[Fact]
		public void theSpeedBoostersOfSlotSixSpeedUpEveryoneOrTheWorkersUntilTheirTimersRunOut()
		{
			Game.startLevel3();
			Entity worker = Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("worker"))[0];
			Entity ghoul = NameComponent.findEntity(Str.create("ghoul"));
			Game.run("wait 30", "click BonusButton6", "wait 1");
			Assert.Equal(1.5f, jobSpeed(worker));
			Assert.Equal(1.5f, jobSpeed(ghoul));
			Assert.DoesNotContain("TimerText6", Game.run("wait 20", "screen"));
			Assert.Equal(1f, jobSpeed(worker));

			Assert.Contains("MA: icobonusfastrun", Game.run("click ChangeBonusButton6", "wait 30", "screen"));
			Game.run("click BonusButton6", "wait 1");
			Assert.Equal(0.045f, runSpeed(worker), 4);
			Game.run("wait 20");
			Assert.Equal(0.03f, runSpeed(worker), 4);

			// The fifth click of the level may win "Busy hands", whose popup holds the game for 3 s.
			Assert.Contains("MA: icobonusfastwork", Game.run("click ChangeBonusButton6", "wait 34", "screen"));
			Game.run("click BonusButton6", "wait 1");
			Assert.Equal(1.5f, jobSpeed(worker));
			Assert.Equal(1f, jobSpeed(ghoul));
			Game.run("wait 20");
			Assert.Equal(1f, jobSpeed(worker));
		}

		[Fact]
		public void theWoodAmuletOfSlotSevenRaisesTheWoodBonusesUntilItsTimerRunsOut()
		{
			Game.startLevel3();
			Game.run("wait 30", "click BonusButton7", "wait 1");
			Assert.Equal(new[] { 1, 1, 1, 0 }, bonuses("wood", "stone"));
			Game.run("wait 20");
			Assert.Equal(new[] { 0, 0, 0, 0 }, bonuses("wood", "stone"));
		}

		[Fact]
		public void theGatherProduceAndProductionSpeedBoostersGatherTheLogsAndHurryTheHive()
		{
			Game.startLevel3();
			int wood = Game.variable("wood");
			Game.run("wait 61", "click BonusButton3", "wait 1");
			Assert.Equal(wood + 5, Game.variable("wood"));
			Assert.DoesNotContain("MA: wood [", Game.run("screen"));
			Assert.DoesNotContain("TimerText3", Game.run("wait 20", "screen"));

			Game.run("wait 60");
			int honey = Game.variable("honey");
			Game.run("click BonusButton4", "frames 2");
			Assert.Equal(honey + 1, Game.variable("honey"));

			// The hive's timers, 10 s, take 5 s while the production speed booster runs.
			Game.run("wait 62");
			honey = Game.variable("honey");
			int plank = Game.variable("plank");
			Game.run("click BonusButton5", "wait 11");
			Assert.Equal(honey + 2, Game.variable("honey"));
			Assert.Equal(plank + 2, Game.variable("plank"));
			Game.run("wait 10");
			honey = Game.variable("honey");
			Assert.DoesNotContain("TimerText5", Game.run("wait 7", "screen"));
			Assert.Equal(honey, Game.variable("honey"));
		}

		/// <summary>The three bonus variables of the first amulet and the first of the second.</summary>
		private static int[] bonuses(string amulet, string other)
		{
			return new[] { Game.variable(amulet + ".amulet.bonus0"), Game.variable(amulet + ".amulet.bonus1"), Game.variable(amulet + ".amulet.bonus2"), Game.variable(other + ".amulet.bonus0") };
		}

		private static float jobSpeed(Entity character)
		{
			return character.getComponent<UnitWorkComponent>(UnitWorkComponent.index).myJobSpeedCoeff();
		}

		private static float runSpeed(Entity character)
		{
			return character.getComponent<SpeedComponent>(SpeedComponent.index).getValue();
		}
	}
}
