/*
 * Event carrying whether the application is now paused.
 */
namespace ni.events
{
    public class ApplicationPauseChangedEvent : AbstractEvent
    {
        public bool PAUSE;

        public ApplicationPauseChangedEvent(bool pause) : base ()
        {
            this.PAUSE = pause;
        }
    }
}
