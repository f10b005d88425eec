using ni.events;

namespace ni.game.spots {
	/// <summary>
	/// запос на перемещение точки
	/// </summary>
	public class DotMovedEvent : AbstractEvent {
		/// <summary>
		/// Holds a reference to the dot to move, not a copy.
		/// </summary>
		public Dot dot;

		public DotMovedEvent(Dot dot) {
			this.dot = dot;
		}
	}
}
