/*
 * Window event that carries a target, an event type, a callback and a through flag. The static
 * helpers build an event and fire it through the router held in a static field, and listen
 * registers callbacks on that same router. dispatch invokes the callback.
 */
using ni.events;

namespace ni.ui
{
    public class WindowEvent : AbstractEvent
    {
        public delegate void Dispatcher();

        /// <summary>
        /// Read once when the type is initialised, so a router assigned to Core later is not picked
        /// up.
        /// </summary>
        private static EventRouter staticEventRouter = Core.eventRouter;
        
        public WindowEventType EventType;
        public Dispatcher myDispatcher;
        public object Target;
        /// <summary>
        /// When set, WindowsLayer.dispatchEvent gives the event to the topmost window only and
        /// skips the activity and modal checks.
        /// </summary>
        public bool myIsThrough;
        
        public WindowEvent(object target, WindowEventType eventType, Dispatcher dispatcher, bool isThrough = false) : base()
        {
            Target = target;
            EventType = eventType;
            myDispatcher = dispatcher;
            myIsThrough = isThrough;
        }

        public void dispatch()
        {
            myDispatcher();
        }

        public static void listen(EventCallback<WindowEvent> callback)
        {
            staticEventRouter.registerListener(callback);
        }

        public static void btnClick(object target, Dispatcher dispatcher)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.BTN_CLICK, dispatcher));
        }

        public static void mouseClick(object target, Dispatcher dispatcher)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, WindowEventType.MOUSE_CLICK, dispatcher));
        }

        public static void fireEvent(object target, WindowEventType eventType, Dispatcher dispatcher, bool isThrough = false)
        {
            staticEventRouter.fireEvent(new WindowEvent(target, eventType, dispatcher, isThrough));
        }
    }
}
