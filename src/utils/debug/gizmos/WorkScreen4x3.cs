/*
 * Each OnGUI, outlines two world-space areas centred on the origin and 10.8 units tall, a 4:3
 * frame and a 16:9 frame, projected through the main camera as translucent red 2-pixel borders.
 */
using ni.core;
using UnityEngine;
using ni.utils.draw;

namespace ni.utils.debug.gizmos
{
    public class WorkScreen4x3 : MonoBehaviour
    {
        float halfHeight = 5.4f;

        public WorkScreen4x3() { }

        void draw4x3()
        {
            // 4 * 5.4 / 3 = 7.2, so the 4:3 frame spans 14.4 by 10.8.
            float halfWidth = 4 * halfHeight / 3;

            Vector3 pos1 = Core.mainCamera.WorldToScreenPoint(new Vector3(-halfWidth, -halfHeight));
            Vector3 pos2 = Core.mainCamera.WorldToScreenPoint(new Vector3(halfWidth, halfHeight));

            Rect rect = new Rect(pos1, pos2 - pos1);
            DrawUtils.drawScreenRectBorder(rect, 2, new Color(1, 0, 0, 0.3f));
        }

        void draw16x9()
        {
            // 9.6 is 5.4 * 16 / 9, giving a 19.2 by 10.8 frame.
            Vector3 pos1 = Core.mainCamera.WorldToScreenPoint(new Vector3(-9.6f, -halfHeight));
            Vector3 pos2 = Core.mainCamera.WorldToScreenPoint(new Vector3(9.6f, halfHeight));

            Rect rect = new Rect(pos1, pos2 - pos1);
            DrawUtils.drawScreenRectBorder(rect, 2, new Color(1, 0, 0, 0.3f));
        }

        void OnGUI()
        {
            draw4x3();
            draw16x9();
        }
    }
}
