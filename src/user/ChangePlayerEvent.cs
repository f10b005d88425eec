using ni.events;

namespace ni.user
{
	/// <summary>
	/// Fired after another player profile became the current one.
	/// </summary>
	public class ChangePlayerEvent : AbstractEvent
	{
		public ChangePlayerEvent()
		{
		}
	}
}
