/*
 * Holds a list of parameterless handlers that processHandlers calls in the order they were added.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.utils.str;

namespace ni.events
{
    public class Hook
    {
        private List<HookHandler> myDestroyHandlers = new List<HookHandler>();
        private HashMap<Str, HookHandler> myDestroyHandlersMap = new HashMap<Str, HookHandler>();

        /// <summary>
        /// A key is optional, and only handlers added with a key can later be retrieved with
        /// getHandlerAndRemove.
        /// </summary>
        public void addHandler(HookHandler destroyHandler, Str key = null)
        {
            myDestroyHandlers.Add(destroyHandler);
            if (key != null)
            {
                myDestroyHandlersMap.Add(key, destroyHandler);
            }
        }
        public HookHandler getHandlerAndRemove(Str key)
        {
            var destroyHandler = myDestroyHandlersMap[key];
            if (destroyHandler != null)
            {
                // The handler leaves both the list and the key map, so it will not run again.
                removeHandler(destroyHandler);
                myDestroyHandlersMap.Remove(key);
            }
            return destroyHandler;
        }

        public void removeHandler(HookHandler destroyHandler)
        {
            // List.Remove drops only the first occurrence, so a handler added twice still runs
            // once.
            myDestroyHandlers.Remove(destroyHandler);
        }

        public void processHandlers()
        {
            for (int i = 0; i < myDestroyHandlers.Count; i++)
            {
                myDestroyHandlers[i]();
            }
        }


    }
}
