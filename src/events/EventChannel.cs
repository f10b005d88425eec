/*
 * Stores and calls the listeners of one event type. Strong holders keep the delegate itself. Weak
 * holders keep only a WeakReference to the target plus the MethodInfo, and rebuild the delegate on
 * each call. Listeners whose target has been collected are dropped during later fires and
 * unregister scans. Each registration gets a numeric id, which the returned EventListener later
 * uses to unregister.
 */
using System;
using System.Collections;
using ni.utils.debug;

namespace ni.events
{
    internal class WeakEventCallbackHolder<T> : IEventCallbackHolder<T> where T : AbstractEvent
    {
        private WeakReference myReference;
        private System.Reflection.MethodInfo myMethod;
        private UInt64 __id;

        public WeakEventCallbackHolder(EventCallback<T> target, UInt64 id)
        {
            this.__id = id;

            Guard.NullLocalVariable(target.Method, "target.Method");
            // Target is null for static methods, so weak registration needs an instance method
            // whose object can be weakly held.
            Guard.NullLocalVariable(target.Target, "target.Target: Probably lambda is used for listening. Please, use member method");
            this.myMethod = target.Method;
            this.myReference = new WeakReference(target.Target);
        }

        public bool isAlive()
        {
            return this.myReference.IsAlive;
        }

        public void invoke(T evt)
        {
            // The delegate is rebuilt on every call, and CreateDelegate with throwOnBindFailure
            // true throws if it cannot bind.
            EventCallback<T> invokable = Delegate.CreateDelegate(typeof(EventCallback<T>), this.myReference.Target, this.myMethod, true) as EventCallback<T>;

            if (invokable != null)
            {
                invokable(evt);
            }
        }

        public bool equals(UInt64 id)
        {
            return this.__id == id;
        }
    }

    internal class StrongEventCallbackHolder<T> : IEventCallbackHolder<T> where T : AbstractEvent
    {
        private EventCallback<T> myTarget;
        private UInt64 __id;

        public StrongEventCallbackHolder(EventCallback<T> target, UInt64 id)
        {
            this.myTarget = target;
            this.__id = id;
        }

        public bool isAlive()
        {
            return true;
        }

        public void invoke(T evt)
        {
            this.myTarget(evt);
        }

        public bool equals(UInt64 id)
        {
            return this.__id == id;
        }
    }

    internal class EventChannel<T> where T : AbstractEvent
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so ids are unique per
        /// event type T, not across all events.
        /// </summary>
        private static UInt64 __id = 0;

        private ArrayList myListeners = new ArrayList();

        public IListenerHolder registerListener(EventCallback<T> value, bool weak = false)
        {
            // The counter is incremented before use, so the first listener of a type gets id 1.
            EventChannel<T>.__id++;

            if (weak)
            {
                myListeners.Add(new WeakEventCallbackHolder<T>(value, EventChannel<T>.__id));
            }
            else
            {
                myListeners.Add(new StrongEventCallbackHolder<T>(value, EventChannel<T>.__id));
            }

            return new EventListener<T>(EventChannel<T>.__id);
        }

        public void unregisterListener(UInt64 id)
        {
            for (int i = myListeners.Count - 1; i >= 0; i--)
            {
                IEventCallbackHolder<T> cb = (IEventCallbackHolder<T>) this.myListeners[i];
                // The scan runs from the end and stops at the first match, so dead entries are
                // pruned only at indices above the matched one.
                if (cb.equals(id))
                {
                    this.myListeners.RemoveAt(i);
                    return;
                }

                if (!cb.isAlive())
                {
                    this.myListeners.RemoveAt(i);
                }
            }
        }

        public void fireEvent(T anEvent)
        {
            // Iterating backwards keeps indices valid while removing, and calls listeners newest
            // first.
            for (int i = myListeners.Count - 1; i >= 0; i--)
            {
                IEventCallbackHolder<T> cb = (IEventCallbackHolder<T>) this.myListeners[i];

                if (!cb.isAlive())
                {
                    this.myListeners.RemoveAt(i);
                    continue;
                }

                cb.invoke(anEvent);
            }
        }
    }
}
