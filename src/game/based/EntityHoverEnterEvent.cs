using ni.ee;
using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when the pointer starts hovering a level entity.
	/// </summary>
	public class EntityHoverEnterEvent : AbstractEvent
	{
		public Entity entity;

		public EntityHoverEnterEvent(Entity entity)
		{
			this.entity = entity;
		}
	}
}
