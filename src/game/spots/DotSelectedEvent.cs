/*
 * Event carrying the Dot that was selected, for handlers to read.
 */
using ni.events;

namespace ni.game.spots {

    /// <summary>
    /// Событие выбора точки.
    /// </summary>
    public class DotSelectedEvent : AbstractEvent {
        public Dot dot;

        public DotSelectedEvent ( Dot dot ) {
            this.dot = dot;
        }
    }
}
