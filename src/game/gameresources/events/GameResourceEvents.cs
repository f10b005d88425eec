/*
 * Event payloads for resources. One reports an amount produced, with an optional producer that
 * defaults to null; the other reports a resource being set to a new value of any comparable type.
 */
using ni.events;
using ni.game.based;
using ni.utils.str;

namespace ni.game.gameresources.events
{
    public class ResourceProducedEvent : AbstractEvent
    {
        public Str RESOURCE_NAME;
        public BaseObject RESOURCE_PRODUCER;
        public float AMOUNT;

        public ResourceProducedEvent(Str resourceName, float amount, BaseObject producer = null)
        {
            RESOURCE_NAME = resourceName;
            RESOURCE_PRODUCER = producer;
            AMOUNT = amount;
        }
    }

    public class ResourceSetEvent : AbstractEvent
    {
        public Str RESOURCE_NAME = Str.Empty;
        public System.IComparable AMOUNT = 0;

        public ResourceSetEvent(Str resourceName, System.IComparable amount)
        {
            RESOURCE_NAME = resourceName;
            AMOUNT = amount;
        }
    }
}
