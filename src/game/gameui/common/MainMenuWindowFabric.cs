using ni.game.based;

namespace ni.game.gameui.common
{
	/// <summary>
	/// Makes the main menu window, which is then loaded from its file.
	/// </summary>
	public class MainMenuWindowFabric : BaseObjectFabric<MainMenuWindow>
	{
		public MainMenuWindowFabric() : base(true)
		{
		}
	}
}
