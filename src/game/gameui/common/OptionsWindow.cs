using ni.leveleditor;

namespace ni.game.gameui.common
{
	/// <summary>
	/// The options window (Data/Windows/options), opened over the menu or the level and closed by
	/// its "BackButton" (action CLOSE_WINDOW).
	/// </summary>
	public class OptionsWindow : UIWindowBase
	{
		public OptionsWindow()
		{
		}
	}
}
