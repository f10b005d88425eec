/*
 * Calls _update on each UpdaterComponent's object on every tick, but only while its myIsUpdate
 * flag is set.
 */
using ni.ee.components;

namespace ni.ee.systems
{
	public class UpdaterSystem : IteratingSystem
	{
		public UpdaterSystem() : base(Group.all(typeof(UpdaterComponent)).get()) {}

        protected override void processEntity(Entity entity, float deltaTime)
		{
			UpdaterComponent updater = entity.getComponent<UpdaterComponent>(UpdaterComponent.index);
			if (updater.myIsUpdate)
			{
                updater.myBaseObject._update();
			}
		}
	}
}
