using ni.events;

namespace dracula
{
	/// <summary>
	/// Fired when a building's indicator turns to ready, its actions having become available.
	/// </summary>
	public class HouseBuildReadyEvent : AbstractEvent
	{
		public HouseBuildReadyEvent()
		{
		}
	}
}
