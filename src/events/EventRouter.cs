/*
 * Routes events to one EventChannel per event type, creating the channel on first registration.
 * Registering returns an EventListener whose unlisten goes through the global Core.eventRouter.
 */
using System;
using System.Collections.Generic;

namespace ni.events
{
    public class EventRouter
    {
        private readonly Dictionary<Type, Object> myChannels; // -> EventChannel<>

        public EventRouter()
        {
            this.myChannels = new Dictionary<Type, object>();
            ni.log.i("blue", "core", "EventRouter is up");
        }

        public IListenerHolder registerListener<T>(EventCallback<T> value, bool weak = false) where T : AbstractEvent
        {
            ni.log.i("black", "event", "REG: " + value.GetType());

            Type type = typeof(T);
            if (!this.myChannels.ContainsKey(type))
            {
                this.myChannels.Add(typeof(T), new EventChannel<T>());
            }

            // The dictionary value is stored as object, so it is cast back to the channel type
            // matching T.
            return ((EventChannel<T>)this.myChannels[type]).registerListener(value, weak);
        }

        public void unregisterListener<T>(UInt64 id) where T : AbstractEvent
        {
            Type type = typeof(T);
            ni.log.i("black", "event", "UNREG: " + type.GetType());
            if (this.myChannels.ContainsKey(type))
            {
                ((EventChannel<T>)this.myChannels[type]).unregisterListener(id);
            }
        }

        public void fireEvent<T>(T anEvent) where T : AbstractEvent
        {
            ni.log.i("white", "event", "FIRE: " + "" + anEvent);

            Type type = anEvent.GetType();
            // Firing looks up the event's runtime type. If nothing has registered for that type,
            // the event is dropped silently.
            if (this.myChannels.ContainsKey(type))
            {
                ((EventChannel<T>)this.myChannels[type]).fireEvent(anEvent);
            }
        }
    }

    internal class EventListener<T> : IListenerHolder where T : AbstractEvent
    {
        private UInt64 __id;

        public EventListener(UInt64 id)
        {
            this.__id = id;
        }

        public void unlisten()
        {
            Core.eventRouter.unregisterListener<T>(this.__id);
        }
    }
}
