using ni.game.based;

namespace ni.game.gameui.common
{
	/// <summary>
	/// Makes the map window, which is then loaded from its file.
	/// </summary>
	public class MapWindowFabric : BaseObjectFabric<MapWindow>
	{
		public MapWindowFabric() : base(true)
		{
		}
	}
}
