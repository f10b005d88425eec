using ni.events;

namespace ni.game.logic.craft
{
	/// <summary>
	/// Fired when a craft popup is shown.
	/// </summary>
	public class ShowCraftPopupEvent : AbstractEvent
	{
		public ShowCraftPopupEvent()
		{
		}
	}
}
