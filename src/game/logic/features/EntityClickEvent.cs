/*
 * Event carrying the entity whose left-click listener, added by FeatureBase.bind, fired.
 */
using ni.ee;
using ni.events;

namespace ni.game.logic.features
{
	public class EntityClickEvent : AbstractEvent
	{
		public Entity myEntity = null;

		public EntityClickEvent(Entity entity)
		{
			myEntity = entity;
		}
	}
}
