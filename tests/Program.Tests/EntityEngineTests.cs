/*
 * Drives a PooledEntityEngine by hand. One test moves an entity along a two-checkpoint path
 * through the moving and transform systems into a real Transform. The other removes the component
 * that puts entities in a system's group while that system is iterating the group.
 */
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class EntityEngineTests
	{
		[Fact]
		public void movingAndTransformSystemsBringAnEntityAlongItsPath()
		{
			PooledEntityEngine engine = new PooledEntityEngine(4, 4);
			engine.addSystem(new TransformSystem());
			engine.addSystem(new MovingSystem());

			Entity unit = engine.createEntity();
			PathFollowerComponent path = unit.addComponentAndReturn<PathFollowerComponent>(engine.createComponent<PathFollowerComponent>());
			path.myCheckpoints.Add(new Vector3(1f, 0f, 0f));
			path.myCheckpoints.Add(new Vector3(1f, 2f, -1f));
			path.isFollowing = true;
			unit.addComponent(engine.createComponent<TransformDataComponent>());
			// The speed getter is a delegate, here replaced by the constant 0.5.
			unit.addComponentAndReturn<SpeedComponent>(engine.createComponent<SpeedComponent>()).getValue = () => 0.5f;
			unit.addComponent(engine.createComponent<TimeManagerComponent>());
			TransformComponent transform = unit.addComponentAndReturn<TransformComponent>(engine.createComponent<TransformComponent>());
			transform.myTransform = new GameObject("unit").transform;
			engine.addEntity(unit);

			int ticks = 0;
			// The cap of 50 updates ends the loop if following never stops; ticks counts every
			// update, including the one that clears isFollowing.
			for (; ticks < 50 && path.isFollowing; ticks++)
			{
				engine.update(1f / 60f);
			}

			// Half a unit a frame: two steps to the first checkpoint, four to the second, one
			// more for each arrival and one to stop.
			Assert.Equal(9, ticks);
			Vector3 position = transform.myTransform.localPosition;
			Assert.Equal(1f, position.x, 3);
			Assert.Equal(2f, position.y, 3);
			Assert.Equal(-1f, position.z, 3);
		}

		/// <summary>
		/// Iterates the entities that have a SpeedComponent, counting each one and removing that
		/// component from it.
		/// </summary>
		private class DropSpeedSystem : IteratingSystem
		{
			public int processed;

			public DropSpeedSystem() : base(Group.all(typeof(SpeedComponent)).get()) { }

			protected override void processEntity(Entity entity, float deltaTime)
			{
				processed++;
				entity.removeComponent(typeof(SpeedComponent));
			}
		}

		[Fact]
		public void componentRemovedDuringAnUpdateLeavesItsGroupAfterIt()
		{
			PooledEntityEngine engine = new PooledEntityEngine(4, 4);
			DropSpeedSystem system = engine.addSystem(new DropSpeedSystem());
			for (int i = 0; i < 2; i++)
			{
				Entity entity = engine.createEntity();
				entity.addComponent(engine.createComponent<SpeedComponent>());
				engine.addEntity(entity);
			}
			// The engine's live group list, whose size is checked again after the update.
			AutoArray<Entity> speedy = engine.getEntitiesFor(Group.all(typeof(SpeedComponent)).get());
			// Captured before the update, since the removals empty the list.
			Entity first = speedy[0];

			engine.update(0f);

			// Both were processed: the first removal did not shrink the group under the system.
			Assert.Equal(2, system.processed);
			Assert.Equal(0, speedy.size());
			Assert.False(first.hasComponent(typeof(SpeedComponent)));

			// With no entity left in the group, a second update processes nothing and the count
			// stays 2.
			engine.update(0f);
			Assert.Equal(2, system.processed);
		}
	}
}
