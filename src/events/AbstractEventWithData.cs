/*
 * Base event that carries one read-only payload, fixed when constructed.
 */
namespace ni.events
{
    public abstract class AbstractEventWithData<T> : AbstractEvent
    {
        public readonly T Data;

        protected AbstractEventWithData(T data)
        {
            Data = data;
        }
    }
}
