namespace ni.game.based
{
	/// <summary>
	/// Marks a scene root (level or window).
	/// </summary>
	public interface ILevelObject
	{
	}
}
