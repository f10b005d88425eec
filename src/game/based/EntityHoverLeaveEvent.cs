using ni.ee;
using ni.events;

namespace ni.game.based
{
	/// <summary>
	/// Fired when the pointer stops hovering a level entity.
	/// </summary>
	public class EntityHoverLeaveEvent : AbstractEvent
	{
		public Entity entity;

		public EntityHoverLeaveEvent(Entity entity)
		{
			this.entity = entity;
		}
	}
}
