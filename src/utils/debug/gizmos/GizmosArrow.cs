/*
 * Draws arrows as a shaft from pos to pos + direction plus four short head strokes at the tip. The
 * forGizmo overloads draw with Gizmos, which only show inside gizmo drawing callbacks. The
 * forDebug overloads use Debug.DrawRay. All four delegate the head to drawArrowEnd, with a flag
 * choosing the API.
 */
using UnityEngine;
using ni.utils.draw;

namespace ni.utils.debug.gizmos
{
    public static class GizmosArrow
    {
        public static void forGizmo(
            Vector3 pos,
            Vector3 direction,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            Gizmos.DrawRay(pos, direction);
            drawArrowEnd(true, pos, direction, Gizmos.color, arrowHeadLength, arrowHeadAngle);
        }

        public static void forGizmo(
            Vector3 pos,
            Vector3 direction,
            Color color,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            Gizmos.DrawRay(pos, direction);
            drawArrowEnd(true, pos, direction, color, arrowHeadLength, arrowHeadAngle);
        }

        public static void forDebug(
            Vector3 pos,
            Vector3 direction,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            Debug.DrawRay(pos, direction);
            drawArrowEnd(false, pos, direction, Gizmos.color, arrowHeadLength, arrowHeadAngle);
        }

        public static void forDebug(
            Vector3 pos,
            Vector3 direction,
            Color color,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            Debug.DrawRay(pos, direction, color);
            drawArrowEnd(false, pos, direction, color, arrowHeadLength, arrowHeadAngle);
        }

        static void drawArrowEnd(
            bool gizmos,
            Vector3 pos,
            Vector3 direction,
            Color color,
            float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // LookRotation turns local forward onto direction, so Vector3.back points from the tip
            // back along the shaft. Tilting it by the angle about the local X axis gives two
            // strokes, and tilting it about the local Y axis gives two more, forming a
            // four-pronged head. With the defaults, each stroke is 0.25 units long and 20 degrees
            // off the shaft.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;
            Vector3 up = Quaternion.LookRotation(direction) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;
            Vector3 down = Quaternion.LookRotation(direction) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;

            if (gizmos)
            {
                // Gizmos.color stays set to color after this call returns.
                Gizmos.color = color;
                Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
                Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
                Gizmos.DrawRay(pos + direction, up * arrowHeadLength);
                Gizmos.DrawRay(pos + direction, down * arrowHeadLength);
            }
            else
            {
                // No duration is passed, so these lines last a single frame.
                Debug.DrawRay(pos + direction, right * arrowHeadLength, color);
                Debug.DrawRay(pos + direction, left * arrowHeadLength, color);
                Debug.DrawRay(pos + direction, up * arrowHeadLength, color);
                Debug.DrawRay(pos + direction, down * arrowHeadLength, color);
            }
        }
    }
}
