/*
 * Common base type that EventRouter requires of every event it routes.
 */
namespace ni.events
{
    public abstract class AbstractEvent
    {
        protected AbstractEvent()
        {
        }
    }
}
