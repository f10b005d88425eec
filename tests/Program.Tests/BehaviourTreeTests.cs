using dracula.ai;
using ni.ai.b3;
using ni.ai.b3.nodes;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class BehaviourTreeTests
	{
		[Fact]
		public void runToWorkTreeSendsACancelledWorkerBackToBase()
		{
			if (AIEngine.getBTree(Str.create("runToWork")) == null)
			{
				DraculaAI.initAI();
			}
			PooledEntityEngine engine = new PooledEntityEngine(4, 4);
			engine.addSystem(new BrainSystem());

			Entity worker = engine.createEntity();
			UnitWorkComponent work = worker.addComponentAndReturn<UnitWorkComponent>(engine.createComponent<UnitWorkComponent>());
			Blackboard brain = new Blackboard(worker);
			brain.setRootTask(AIEngine.getBTree(Str.create("runToWork")));
			worker.addComponentAndReturn<BrainComponent>(engine.createComponent<BrainComponent>()).myBrain = brain;
			engine.addEntity(worker);

			// Not cancelled and not running to work: both branches of the selector fail.
			Assert.Equal(NodeResult.Failure, brain.think());

			work.myIsCancelled = true;
			engine.update(0f);
			Assert.Same(AIEngine.getBTree(Str.create("returnToBaseSwitch")), brain.getRootTask());
		}

		/// <summary>Ticks the tree until it sets "done", for at most 20 ticks; returns the ticks taken.</summary>
		private static int ticksUntilDone(Node tree)
		{
			Blackboard brain = new Blackboard(new Entity());
			brain.setRootTask(new Sequence("", new Node[]{tree, new SetBoolVar(Str.create("done"), true)}));
			int ticks = 0;
			while (ticks < 20 && !brain.getBoolVar(Str.create("done")))
			{
				brain.think();
				ticks++;
			}
			return ticks;
		}

		[Fact]
		public void ifThenElseEndsWhenItsBranchFinishesOnALaterTick()
		{
			Assert.Equal(2, ticksUntilDone(new IfThenElse(new IdleNode(), new Counter(1), new IdleNode(), null)));
		}

		[Fact]
		public void repeaterCountsAContentThatFinishesOnALaterTick()
		{
			// Each run of the content takes two ticks, and the next run starts on the tick after.
			Assert.Equal(4, ticksUntilDone(new Repeater(new Counter(1), 2)));
		}
	}
}
