using ni.game.based;

namespace ni.ui
{
	/// <summary>
	/// A control placed in window coordinates (y-down from the top-left), e.g. a grid item.
	/// </summary>
	public interface IWindowControl
	{
		BaseObject getBaseObject();

		float getWindowWidth();

		float getWindowHeight();

		void setWindowX(float x);

		void setWindowY(float y);
	}
}
