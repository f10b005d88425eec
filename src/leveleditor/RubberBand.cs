using ni.camera;
using UnityEngine;

namespace ni.leveleditor
{
    /// <summary>
    /// Rubber-band selection for the level editor: a left press on empty space starts a band, and
    /// its release fires RubberBandSelectionEvent with the band between the two mouse points. A
    /// press on an object or a window starts none, so dragging objects is left alone.
    /// </summary>
    public class RubberBand : MonoBehaviour
    {
        private bool myIsStarted;
        private Vector3 myStartPoint;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                myIsStarted = Core.windowManager.isRaycastHitsEmpty();
                myStartPoint = Core.windowManager.getMousePoint();
            }

            if (myIsStarted && Input.GetMouseButtonUp(0))
            {
                myIsStarted = false;
                Bounds bounds = CameraUtils.getViewportBounds(Core.mainCamera, myStartPoint, Core.windowManager.getMousePoint());
                Core.eventRouter.fireEvent(new RubberBandSelectionEvent(bounds));
            }
        }
    }
}
