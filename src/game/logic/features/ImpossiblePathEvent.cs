/*
 * Declares an event type with no payload, derived from AbstractEvent.
 */
using ni.events;

namespace ni.game.logic.features
{
    public class ImpossiblePathEvent : AbstractEvent
    {
    }
}
