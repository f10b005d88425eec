/*
 * Event that carries the worker Str given to its constructor, to announce that work was accepted.
 */
using ni.events;
using ni.utils.str;

namespace ni.ee.ai {
    public class WorkAcceptedEvent : AbstractEvent {
        public Str worker;

        public WorkAcceptedEvent(Str worker) {
            this.worker = worker;
        }
    }
}
