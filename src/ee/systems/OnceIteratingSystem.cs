/*
 * Runs a single pass over its matched entities and then calls setProcessing(false), so later ticks
 * skip it.
 */
namespace ni.ee.systems
{
	public abstract class OnceIteratingSystem : IteratingSystem
	{
		public OnceIteratingSystem(Group group, int executeOrder = 0) : base(group, executeOrder) {}

        override public void update(float deltaTime)
		{
			base.update(deltaTime);
			setProcessing(false);
		}
	}
}
