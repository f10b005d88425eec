/*
 * Event data that pairs a window's path with the window object loaded from it; both are stored
 * exactly as given.
 */
using ni.events;
using ni.utils.str;

namespace ni.ui
{
    public class UIWindowLoadedEvent : AbstractEvent
    {
        public Str windowPath;
        public UIWindowBaseObject windowObject;

        public UIWindowLoadedEvent(Str windowPath, UIWindowBaseObject windowObject) : base()
        {
            this.windowPath = windowPath;
            this.windowObject = windowObject;
        }
    }
}
