/*
 * Two router events: one carries a booster name and a started flag that defaults to true, and one
 * carries nothing.
 */
using ni.events;

namespace ni.game.gameresources.events
{
    public class BoosterEvent : AbstractEvent
    {
        public string boosterName = string.Empty;
        public bool isStarted;
        
        public BoosterEvent(string boosterName, bool isStarted = true)
        {
            this.boosterName = boosterName;
            this.isStarted = isStarted;
        }

        /// <summary>
        /// True only when the action string equals the booster name exactly.
        /// </summary>
        public bool check(string action)
        {
            return boosterName == action;
        }
    }

    public class BoosterAvailableEvent : AbstractEvent
    {
        
    }
}
