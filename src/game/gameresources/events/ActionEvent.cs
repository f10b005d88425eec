using ni.events;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// A named command, such as a button's action ("PLAY_LEVEL_3") or a game signal
	/// ("gameplay:started"). The sender (the control that fired it) is not kept: no listener
	/// reads it.
	/// </summary>
	public class ActionEvent : AbstractEvent
	{
		public string ACTION;

		public ActionEvent(string action, object sender = null)
		{
			ACTION = action;
		}
	}
}
