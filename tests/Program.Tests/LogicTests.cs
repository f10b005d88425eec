/*
 * Tests the logic layer without the player: variables tagged with myTag on Core.logicManager,
 * features and actions built from JSON by FeatureFabric and ActionFabric, entities made from the
 * logicTestBox serializer, and triggers. Time moves forward only through runFrames. It steps the
 * clock and then ticks the job and gameplay processors and the two logic managers, in that order.
 * The class sits in no named collection, so GameFirst runs it after the "Game" collection.
 */
using System.Collections.Generic;
using ni;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.time;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	public class LogicTests
	{
		private static readonly Str myTag = Str.create("logicTest");

		public LogicTests()
		{
			// Runs before each test, since xUnit builds a new instance for every test.
			Core.locale.initialize(Str.create("en"));
		}

		/// <summary>JSON written with ' for ".</summary>
		private static JsonSerializer json(string text)
		{
			JsonSerializer serializer = new JsonSerializer();
			// Every ' becomes ", so these JSON texts cannot hold a literal apostrophe.
			serializer.unSerialize(text.Replace('\'', '"'));
			return serializer;
		}

		private static CalcVarBase intVar(string name, int value)
		{
			return Core.logicManager.addVariableInt(Str.create(name), myTag, value);
		}

		/// <summary>
		/// Frames of 1/60 s of the game's logic: the job processors, then the rules.
		/// </summary>
		private static void runFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				// Each frame sets the clock 1/60 s past realtimeSinceStartup before any processor
				// ticks.
				TimeManager._system_setTime(TimeManager.realtimeSinceStartup + 1f / 60f);
				Core.jobProcessor._tick();
				Core.gameplayProcessor._tick();
				Core.logicManager._tick();
				Core.globalLogicManager._tick();
			}
		}

		[Fact]
		public void clickOnBoundEntityRunsItsActionsInOrder()
		{
			CalcVarBase wood = intVar("logicTest.wood", 1);
			CalcVarBase gold = intVar("logicTest.gold", 0);
			// The descriptor takes this entity's animator name as its name, and the assert after
			// bindEntity checks that this descriptor was attached.
			Entity entity = new MeshAnimatorSerializer(Str.create("logicTestBox")).createEntity();
			MeshAnimator animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
			GameObjectDescriptor descriptor = new GameObjectDescriptor();
			// On a click the actions are: wood+3, a 500 ms delay, a trace, then gold=1.
			descriptor.unSerialize(json("{'role':'logicTestBox','name':'" + animator.getName() + "','features':[{'name':'collect',"
				+ "'conditions':[{'type':'click'}],'actions':[{'action':'changeVariables','variables':'logicTest.wood+3'},"
				+ "{'action':'delay','time':500},{'action':'trace','message':'logicTest trace'},"
				+ "{'action':'changeVariables','variables':'logicTest.gold=1'}]}]}"));
			Core.gameObjectDescriptorManager.registerDescriptor(descriptor);

			Core.gameObjectDescriptorManager.bindEntity(entity);
			Assert.Same(descriptor, entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index).myGameObjectDescriptor);

			((MeshAnimator.BaseObjectHolder)animator.getBaseObject()).myLBClickDelegate();
			// Ten frames (about 0.17 s) apply wood 1+3=4 but stop at the delay. Forty frames in
			// all (about 0.67 s) pass the 500 ms, so gold becomes 1.
			runFrames(10);
			// The delay holds back the trace and the last change.
			Assert.Equal(4, (int)wood.getValue());
			Assert.Equal(0, (int)gold.getValue());
			runFrames(30);
			Assert.Equal(1, (int)gold.getValue());
		}

		[Fact]
		public void featureCostIsRefusedWhenShortSpentWhenNotAndRefunded()
		{
			CalcVarBase stone = intVar("logicTest.stone", 3);
			CalcVarBase iron = Core.logicManager.addVariableFloat(Str.create("logicTest.iron"), myTag, 2f);
			// The cost is 5 stone and 1.5 iron, separated by ';'.
			FeatureBase feature = FeatureFabric.loadFromJson(json("{'name':'logicTestBuild','cost':'logicTest.stone=5;logicTest.iron=1.5'}"));

			// Stone is short, so nothing is spent, iron neither.
			Assert.False(feature.canDoActionsAndSpend());
			Assert.Equal(3, (int)stone.getValue());
			Assert.Equal(2f, (float)iron.getValue());

			// Stone goes 3+4=7, which covers 5. Spending leaves stone 2 and iron 2-1.5=0.5, and
			// the refund brings back 7 and 2.
			stone.inc(4);
			Assert.True(feature.canDoActionsAndSpend());
			Assert.Equal(2, (int)stone.getValue());
			Assert.Equal(0.5f, (float)iron.getValue());

			// What a cancelled job gives back.
			feature.refundCost();
			Assert.Equal(7, (int)stone.getValue());
			Assert.Equal(2f, (float)iron.getValue());
		}

		[Fact]
		public void checkDistanceFromThePivotMeasuresFromWhereTheBoundEntityIsNow()
		{
			CalcVarBase near = intVar("logicTest.near", 0);
			Entity from = new MeshAnimatorSerializer(Str.create("logicTestBox")).createEntity();
			// What bindEntity gives a bound entity; unbind goes through it.
			from.addComponentAndReturn<GameObjectDescriptorComponent>(Core.entityEngine.createComponent<GameObjectDescriptorComponent>());
			// The target stands at x 5, while the bound entity starts at 0.
			Entity to = new MeshAnimatorSerializer(Str.create("logicTestBox")).createEntity();
			to.getComponent<TransformDataComponent>(TransformDataComponent.index).x = 5f;
			// Adding `to` to the list returned for the role makes it the target of
			// 'to':'logicTestTarget'. It is removed again once the feature is unbound.
			List<Entity> targets = Core.gameObjectDescriptorManager.getEntitiesWithRole(Str.create("logicTestTarget"));
			targets.Add(to);
			FeatureBase feature = FeatureFabric.loadFromJson(json("{'name':'checkDistance','comparePoints':'fromPivot','to':'logicTestTarget',"
				+ "'label':'logicTestNear','distanceInPixels':100,'actionsLess':[{'action':'changeVariables','variables':'logicTest.near+1'}]}"));
			feature.bind(from);

			// The first frame measures at x 0 against 5 and adds nothing. The second measures at
			// 4.5 and runs actionsLess once.
			runFrames(1);
			int farAway = (int)near.getValue();
			from.getComponent<TransformDataComponent>(TransformDataComponent.index).x = 4.5f;
			runFrames(1);
			// Unbinding and removal come before the asserts, so a failing assert cannot leave the
			// feature bound.
			feature.unbind(from);
			targets.Remove(to);

			Assert.Equal(0, farAway);
			Assert.Equal(1, (int)near.getValue());
		}

		[Fact]
		public void levelTriggerFiresCompletedOnceItsConditionHoldsAtSync()
		{
			CalcVarBase meat = intVar("logicTest.meat", 0);
			// The trigger completes when logicTest.meat >= 10, sends "logicTest.done" in a
			// TriggerCompletedEvent, and stops listening once completed.
			Trigger trigger = new Trigger(Core.logicManager);
			trigger.unSerialize(json("{'op':'>=','var':'logicTest.meat','value':10,'action':'logicTest.done','unlistenAfterCompleted':true}"));
			List<string> completed = new List<string>();
			IListenerHolder listener = Core.eventRouter.registerListener<TriggerCompletedEvent>(evt => completed.Add(evt.TRIGGER_ACTION));
			trigger.startListen();

			// At 5 the sync fires nothing. Setting 12 sends no event on its own, and the event
			// comes only after a frame and a sync.
			meat.setValue(5);
			Trigger.syncCheckTriggers();
			meat.setValue(12);
			Assert.Empty(completed);
			runFrames(1);
			Trigger.syncCheckTriggers();
			// The second sync adds nothing because the trigger stopped listening after completing.
			Trigger.syncCheckTriggers();
			listener.unlisten();

			Assert.Equal(new[] { "logicTest.done" }, completed);
		}

		[Fact]
		public void changeVariablesWithVarOperandsComputesItsExpressions()
		{
			CalcVarBase a = intVar("logicTest.a", 2);
			CalcVarBase b = intVar("logicTest.b", 5);
			CalcVarBase c = Core.logicManager.addVariableFloat(Str.create("logicTest.c"), myTag, 1.5f);
			// Expressions are separated by ';', and a $ operand reads another variable's value.
			ChangeVariablesAction action = (ChangeVariablesAction)ActionFabric.loadFromJson(
				json("{'action':'changeVariables','variables':'logicTest.a+$logicTest.b;logicTest.c*$logicTest.a'}"));

			bool completed = false;
			// The action completes synchronously: the callback has run by the time process
			// returns.
			action.process(null, null, () => completed = true);

			// The second expression sees the first one's result: c = 1.5 * (2 + 5).
			Assert.True(completed);
			Assert.Equal(7, (int)a.getValue());
			Assert.Equal(10.5f, (float)c.getValue());
			// The listed copy of a $ operand follows its source once the rules run.
			b.setValue(9);
			runFrames(1);
			Assert.Equal(9f, TypeConvert.asFloat(action.myVariables[0].getValue()));
		}

		[Fact]
		public void changeVariablesAssignsANegativeLiteral()
		{
			CalcVarBase d = intVar("logicTest.d", 4);
			// "=-3" is read as an assignment of the literal -3, so d goes from 4 to -3 rather than
			// having 3 subtracted.
			ActionFabric.loadFromJson(json("{'action':'changeVariables','variables':'logicTest.d=-3'}")).process(null, null, () => { });
			Assert.Equal(-3, (int)d.getValue());
		}
	}
}
