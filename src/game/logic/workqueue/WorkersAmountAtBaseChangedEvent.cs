/*
 * An event that reports a worker role and how many of its workers are at base; UnitWorkQueue fires
 * it whenever that count may have changed.
 */
using ni.events;
using ni.utils.str;

namespace ni.game.logic.workqueue
{
    public class WorkersAmountAtBaseChangedEvent : AbstractEvent
    {
        public Str ROLE;
        public int AMOUNT;

        public WorkersAmountAtBaseChangedEvent(Str role, int amount)
        {
            ROLE = role;
            AMOUNT = amount;
        }
    }
}
