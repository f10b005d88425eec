using dracula;
using ni;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	/// <summary>
	/// Level 3 played through the player, from the map's Level3Button: the descriptors' actions and
	/// conditions that levels 1 and 2 leave out. A test clicks at most four times in the level, so the
	/// five-clicks achievement never pops up in the middle of it.
	/// </summary>
	[Collection("Game")]
	public class ActionsFlowTests
	{
		[Fact]
		public void theGateBlocksTheMillsPathUntilAClickUnblocksItsSpotAndHidesItAndTheMillsClickChangesItsDescription()
		{
			Game.startLevel3();
			Assert.Contains("MA: wrongpoint", Game.run("click MA: sawmill", "frames 5", "screen"));

			string opened = Game.run("click MA: stone", "wait 1", "click MA: sawmill", "frames 5", "screen");
			Assert.DoesNotContain("MA: stone [", opened);
			Assert.Contains("MA: arrowapply", opened);
			// The mill's click also changed its description in the info popup.
			Assert.Contains("\"The mill has work.\"", Game.run("move 573 263", "wait 2", "screen"));
		}

		[Fact]
		public void theBellGlowsOnATimerAndItsOneClickSendsTheWorkerToTheWellAndStartsARunSpeedBooster()
		{
			Game.startLevel3();
			Assert.Equal("idle0", Game.animator("bell").getCurrentSequenceName().String);
			Game.run("wait 2");
			Assert.Equal("idle1", Game.animator("bell").getCurrentSequenceName().String);
			// Lit, it was bound again by its new sequence: to the bellLit descriptor, whose click rings.
			Assert.Single(Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("bellLit")));

			Game.run("click MA: stone", "wait 1", "click MA: sawmill", "wait 2");
			Entity worker = Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("worker"))[0];
			float x = worker.getComponent<TransformDataComponent>(TransformDataComponent.index).x;
			Assert.Equal(1f, DraculaLevel.myCharacterRunSpeedCoeff);
			Game.run("click 740 486", "wait 3");
			Assert.Equal("run0", worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getCurrentSequenceName().String);
			Assert.True(worker.getComponent<TransformDataComponent>(TransformDataComponent.index).x > x + 2);
			Assert.NotEqual(1f, DraculaLevel.myCharacterRunSpeedCoeff);
			// The lit bell unbound itself: it rings once.
			Assert.Empty(Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("bellLit")));
		}

		[Fact]
		public void theWellCreatesAnEnlargedCoinThatAClickPicksUp()
		{
			Game.startLevel3();
			string level = Game.run("screen");
			Assert.Contains("MA: housebuildready", level);
			Assert.Contains("TaskText0 [TextObjectTMP] 140,691 121x19 \"Wake the idol\"", level);

			Assert.Contains("MA: gold [BaseObjectHolder] 933,187 80x80", Game.run("click MA: house", "wait 1", "screen"));
			Assert.Contains("\"Gold\"", Game.run("move 973 227", "wait 2", "screen"));
			Assert.Equal(9, Game.variable("gold"));
			Assert.DoesNotContain("MA: gold [", Game.run("click MA: gold", "wait 1", "screen"));
			Assert.Equal(11, Game.variable("gold"));
		}

		[Fact]
		public void theTorchLightsUnderTheMouseTheGhoulRunsToTheWellOnceAndTheIdolWakesRenamedAndGrownThenWinsTheLevel()
		{
			Game.startLevel3();
			Game.run("move 1040 267", "wait 1");
			Assert.Equal("idle1", Game.animator("torch").getCurrentSequenceName().String);
			Game.run("move 640 600", "wait 1");
			Assert.Equal("idle0", Game.animator("torch").getCurrentSequenceName().String);

			float x = position("ghoul");
			Game.run("click 740 260", "wait 2");
			Assert.True(position("ghoul") > x + 1);
			// Its click feature unbound itself: the ghoul goes once.
			Assert.Equal("unbinded", NameComponent.findEntity(Str.create("ghoul")).getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard[Str.create("go.unbinded")]);

			// Rebound as idol2, its autorun feature grows it by half.
			Assert.Contains("MA: sign [BaseObjectHolder] 943,460 60x80", Game.run("click 973 486", "wait 2", "screen"));
			Entity idol = NameComponent.findEntity(Str.create("idol2"));
			Assert.Contains(Str.create("awake"), idol.getComponent<LabelComponent>(LabelComponent.index).myLabels);
			Assert.Equal("idle1", Game.animator("idol2").getCurrentSequenceName().String);
			Assert.True(((EELevelObject)LevelObject.getLevelObject()).getTask(0).isComplete());
			Assert.Contains("\"Level completed!\"", Game.run("click 973 486", "wait 4", "screen"));

			// The last level's Next leads to the main menu, whose map shows the level's stars.
			Assert.Contains("\"Program\"", Game.run("click NextButton", "wait 3", "screen"));
			Assert.Contains("MA: uistar [BaseObjectHolder] 930,397 33x33", Game.run("click PlayButton", "wait 2", "screen"));
		}

		private static float position(string objName)
		{
			return NameComponent.findEntity(Str.create(objName)).getComponent<TransformDataComponent>(TransformDataComponent.index).x;
		}
	}
}
