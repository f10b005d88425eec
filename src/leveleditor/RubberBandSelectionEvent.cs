using ni.events;
using UnityEngine;

namespace ni.leveleditor
{
    /// <summary>
    /// A rubber band drawn with the mouse: bounds in viewport space (0..1), z from the camera's
    /// near to its far clip plane. A plain click gives a band of zero width and height.
    /// </summary>
    public class RubberBandSelectionEvent : AbstractEvent
    {
        public Bounds bounds;

        public RubberBandSelectionEvent(Bounds bounds)
        {
            this.bounds = bounds;
        }
    }
}
