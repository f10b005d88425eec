/*
 * Debug drawing helpers in four styles. Screen rectangles and borders are IMGUI calls that stretch
 * a lazily created 1x1 white texture tinted by GUI.color, so they belong inside OnGUI. drawRay,
 * drawCube, drawRect and drawPoint emit Debug lines for the Scene view, optionally kept for
 * duration seconds. drawGizmoRect uses Gizmos. createLine and createPoint build new GameObjects
 * with a LineRenderer that the caller owns and must destroy.
 */
using UnityEngine;

namespace ni.utils.draw
{
    public static class DrawUtils
    {
		static Texture2D _whiteTexture;
		public static Texture2D WhiteTexture
		{
			get
			{
				// Unity's null check is also true for a destroyed texture, so a destroyed texture
				// is rebuilt on next access.
				if( _whiteTexture == null )
				{
					_whiteTexture = new Texture2D( 1, 1 );
					_whiteTexture.SetPixel(0, 0, Color.white);
					// Apply uploads the pixel to the GPU; without it the texture keeps its initial
					// contents.
					_whiteTexture.Apply();
				}

				return _whiteTexture;
			}
		}

        public static void drawScreenRect(Rect rect, Color color)
        {
            GUI.color = color;
            GUI.DrawTexture(rect, WhiteTexture );
            // Resets to white, not to the caller's previous colour, so callers that tint other GUI
            // must set GUI.color again.
            GUI.color = Color.white;
        }

        /// <summary>
        /// The strips lie inside rect, so the outline does not grow: a 100x50 rect with thickness 2
        /// gets its right strip starting at xMax - 2. Corners are painted twice, so translucent
        /// colours look denser there.
        /// </summary>
        public static void drawScreenRectBorder(Rect rect, float thickness, Color color)
        {
            // Top
            drawScreenRect(new Rect(rect.xMin, rect.yMin, rect.width, thickness), color);
            // Left
            drawScreenRect(new Rect(rect.xMin, rect.yMin, thickness, rect.height), color);
            // Right
            drawScreenRect(new Rect(rect.xMax - thickness, rect.yMin, thickness, rect.height), color);
            // Bottom
            drawScreenRect(new Rect(rect.xMin, rect.yMax - thickness, rect.width, thickness), color);
        }

        public static Rect getScreenRect(Vector3 screenPosition1, Vector3 screenPosition2)
        {
            // Screen coordinates count y up from the bottom while GUI counts down from the top,
            // hence the flip.
            screenPosition1.y = Screen.height - screenPosition1.y;
            screenPosition2.y = Screen.height - screenPosition2.y;

            // Per-component Min and Max let the points be any two opposite corners: with height
            // 1080, (10,1000) and (200,900) become y 80 and 180, giving x 10..200 and y 80..180.
            var topLeft = Vector3.Min(screenPosition1, screenPosition2);
            var bottomRight = Vector3.Max(screenPosition1, screenPosition2);

            return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y);
        }

        public static LineRenderer createLine(Vector3 beginPos, Vector3 endPos, float startWidth, float endWidth)
        {
            // Each call adds a new GameObject to the active scene; nothing here destroys it.
            GameObject go = new GameObject("Line");
            LineRenderer line = go.AddComponent<LineRenderer>();

            line.startWidth = startWidth;
            line.endWidth = endWidth;

            line.SetPosition(0, beginPos);
            line.SetPosition(1, endPos);

            // Positions are read as world coordinates, so moving the GameObject does not move the
            // line.
            line.useWorldSpace = true;

            return line;
        }

        public static LineRenderer createPoint(Vector3 pos, float startWidth)
        {
            GameObject go = new GameObject("Point");
            LineRenderer line = go.AddComponent<LineRenderer>();

            line.startWidth = startWidth;
            line.endWidth = startWidth;

            // The point is a short thick segment along world x, with both ends startWidth wide.
            line.SetPosition(0, pos + new Vector3(-startWidth / 2, 0, 0));
            line.SetPosition(1, pos + new Vector3(startWidth, 0, 0));

            line.useWorldSpace = true;

            return line;
        }

        public static void drawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0, bool depthTest = true)
        {
            Debug.DrawRay(start, dir, color, duration, depthTest);
        }

        public static void drawCube(Vector3 position, Color color, Vector3 size, float duration = 0)
        {
            Vector3 halfSize = size * 0.5f;
            // Indices 0-3 walk the +z face corner by corner and 4-7 walk the -z face in the same
            // order, so i and i+4 are the two ends of one edge.
            Vector3[] ps = new Vector3[8]{ position + new Vector3(halfSize.x,  halfSize.y,  halfSize.z), position + new Vector3(-halfSize.x,  halfSize.y,  halfSize.z),
                                           position + new Vector3(-halfSize.x, -halfSize.y,  halfSize.z), position + new Vector3( halfSize.x, -halfSize.y,  halfSize.z),
                                           position + new Vector3( halfSize.x,  halfSize.y, -halfSize.z), position + new Vector3(-halfSize.x,  halfSize.y, -halfSize.z),
                                           position + new Vector3(-halfSize.x, -halfSize.y, -halfSize.z), position + new Vector3( halfSize.x, -halfSize.y, -halfSize.z) };

            // Four lines close the +z face, the next four join the faces, and the last four close
            // the -z face: all 12 edges.
            Debug.DrawLine(ps[0], ps[1], color, duration);
            Debug.DrawLine(ps[1], ps[2], color, duration);
            Debug.DrawLine(ps[2], ps[3], color, duration);
            Debug.DrawLine(ps[3], ps[0], color, duration);
            Debug.DrawLine(ps[0], ps[4], color, duration);
            Debug.DrawLine(ps[1], ps[5], color, duration);
            Debug.DrawLine(ps[2], ps[6], color, duration);
            Debug.DrawLine(ps[3], ps[7], color, duration);
            Debug.DrawLine(ps[4], ps[5], color, duration);
            Debug.DrawLine(ps[5], ps[6], color, duration);
            Debug.DrawLine(ps[6], ps[7], color, duration);
            Debug.DrawLine(ps[7], ps[4], color, duration);
        }

        public static void drawRect(Rect rect, Color color, float duration = 0)
        {
            // Converts the rect's corner origin to a centre: (0,0,4,2) becomes centre (2,1,0) with
            // size (4,2,0).
            Vector3 position = new Vector3(rect.x + rect.width / 2, rect.y + rect.height / 2, 0);
            Vector3 size = new Vector3(rect.width, rect.height, 0);
            drawRect(position, color, size, duration);
        }

        public static void drawRect(Vector3 position, Color color, Vector3 size, float duration = 0)
        {
            Vector3 halfSize = size * 0.5f;
            // Every corner gets +halfSize.z, so the outline lies at position.z + size.z/2; the
            // Rect overload passes 0.
            Vector3[] ps = new Vector3[4]{ position + new Vector3(halfSize.x,  halfSize.y,  halfSize.z), position + new Vector3(-halfSize.x,  halfSize.y,  halfSize.z),
                                           position + new Vector3(-halfSize.x, -halfSize.y,  halfSize.z), position + new Vector3( halfSize.x, -halfSize.y,  halfSize.z)};

            Debug.DrawLine(ps[0], ps[1], color, duration);
            Debug.DrawLine(ps[1], ps[2], color, duration);
            Debug.DrawLine(ps[2], ps[3], color, duration);
            Debug.DrawLine(ps[3], ps[0], color, duration);
        }

        public static void drawPoint(Vector3 pos, Color color, float size, float duration = 0)
        {
            // Points sit at plus and minus size along y, then x, then z, in that pair order.
            Vector3[] ps = new Vector3[6]{ pos + Vector3.up * size, pos - Vector3.up * size,
                                           pos + Vector3.right * size, pos - Vector3.right * size,
                                           pos + Vector3.forward * size, pos - Vector3.forward * size};

            // Three axis lines through pos, then the 12 edges joining points on different axes,
            // together outlining an octahedron around pos.
            Debug.DrawLine(ps[0], ps[1], color, duration);
            Debug.DrawLine(ps[2], ps[3], color, duration);
            Debug.DrawLine(ps[4], ps[5], color, duration);
            Debug.DrawLine(ps[0], ps[2], color, duration);
            Debug.DrawLine(ps[0], ps[3], color, duration);
            Debug.DrawLine(ps[0], ps[4], color, duration);
            Debug.DrawLine(ps[0], ps[5], color, duration);
            Debug.DrawLine(ps[1], ps[2], color, duration);
            Debug.DrawLine(ps[1], ps[3], color, duration);
            Debug.DrawLine(ps[1], ps[4], color, duration);
            Debug.DrawLine(ps[1], ps[5], color, duration);
            Debug.DrawLine(ps[4], ps[2], color, duration);
            Debug.DrawLine(ps[4], ps[3], color, duration);
            Debug.DrawLine(ps[5], ps[2], color, duration);
            Debug.DrawLine(ps[5], ps[3], color, duration);
        }

        /// <summary>
        /// Draws in the world plane z = 0 and leaves Gizmos.color set to color afterwards.
        /// </summary>
        public static void drawGizmoRect(Rect rect, Color color)
        {
            // Top
            Gizmos.color = color;
            Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMin), new Vector3(rect.xMax, rect.yMin));
            // Right
            Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMin), new Vector3(rect.xMax, rect.yMax));
            // Bottom
            Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMax), new Vector3(rect.xMin, rect.yMax));
            // Left
            Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMax), new Vector3(rect.xMin, rect.yMin));
        }
    }
}
