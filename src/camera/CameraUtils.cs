/*
 * Fits an orthographic camera to screens between 4:3 and 21:9 and offers world-space helpers built
 * on Core.mainCamera. These cover screen corner points, coordinate ranges clamped to fixed
 * extents, clamping a window's centre onto the screen, and viewport bounds between two screen
 * points. It also has culling-mask helpers that include, exclude or toggle a layer.
 */
using UnityEngine;

namespace ni.camera
{
	public static class CameraUtils
	{
		public static readonly float ASPECT_4_BY_3 = 4f / 3f;
		public static readonly float ASPECT_16_BY_9 = 16f / 9f;
		public static readonly float ASPECT_21_BY_9 = 21f / 9f;


		/// <summary>
		/// Below 4:3 the orthographic size grows so the 4:3 width stays visible. For example, at
		/// 5:4 (1.25) the size becomes halfHeight × 1.333 / 1.25 ≈ 1.067 × halfHeight. From 4:3
		/// upward the size is exactly halfHeight.
		/// </summary>
		public static void adjustBetween_21x9_And_4x3(Camera camera, float halfHeight)
		{
			var aspect = getAspect();

			if (aspect < ASPECT_4_BY_3)
			{
				camera.orthographicSize = halfHeight * ASPECT_4_BY_3 / aspect;

				if (SystemConstants.CameraStretch)
				{
					// With stretching enabled, scaling the vertical projection by the same 1.067
					// factor pulls the view back to the plain halfHeight extent, and the image is
					// stretched vertically.
					stretch(camera, ASPECT_4_BY_3 / aspect, 1f);
				}
			}
			else
			{
				camera.orthographicSize = halfHeight;

				if (SystemConstants.CameraStretch)
				{
					if (aspect > ASPECT_21_BY_9)
					{
						// Above 21:9 the horizontal projection is scaled instead. For example, at
						// 32:9 (3.556) the factor is 3.556 / 2.333 ≈ 1.52, which narrows the
						// visible width to a 21:9 extent.
						stretch(camera, 1f, aspect / ASPECT_21_BY_9);
					}
					else
					{
						stretch(camera, 1f, 1f);
					}
				}
			}
		}


		public static float getAspect()
		{
			return (float)Screen.width / Screen.height;
		}


		/// <summary>
		/// Resets the projection matrix before scaling, so repeated calls never compound earlier
		/// stretches. m11 scales the vertical axis and m00 the horizontal one.
		/// </summary>
		private static void stretch(Camera camera, float height, float width)
		{
			camera.ResetProjectionMatrix();
			var matrix4X3 = camera.projectionMatrix;
			matrix4X3.m11 *= height;
			matrix4X3.m00 *= width;
			camera.projectionMatrix = matrix4X3;
		}


		public static void includeLayer(Camera camera, string layerName)
		{
			includeLayer(camera, LayerMask.NameToLayer(layerName));
		}


		/// <summary>
		/// Layers are bit indices into cullingMask. OR sets the bit, AND with the complement clears
		/// it, and XOR flips it.
		/// </summary>
		public static void includeLayer(Camera camera, int layer)
		{
			camera.cullingMask |= (1 << layer);
		}


		public static void excludeLayer(Camera camera, string layerName)
		{
			excludeLayer(camera, LayerMask.NameToLayer(layerName));
		}


		public static void excludeLayer(Camera camera, int layer)
		{
			camera.cullingMask &= ~(1 << layer);
		}


		public static void toggleLayer(Camera camera, string layerName)
		{
			toggleLayer(camera, LayerMask.NameToLayer(layerName));
		}


		public static void toggleLayer(Camera camera, int layer)
		{
			camera.cullingMask ^= (1 << layer);
		}


		/// <summary>
		/// may help us to get (-x, ...8M) value for 16/9
		/// </summary>
		public static Vector3 getLeftTopPoint()
		{
			return Core.mainCamera.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f));
		}


		/// <summary>
		/// may help us to get (-8M, -x) value for 16/9
		/// </summary>
		public static Vector3 getLeftBottomPoint()
		{
			return Core.mainCamera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		}


		public static Vector3 getRightTopPoint()
		{
			return Core.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
		}


		/// <summary>
		/// Returns the screen's left edge, but never less than -9.6, which equals 5.4 × 16 / 9. The
		/// other min/max helpers clamp to their own fixed limits in the same way.
		/// </summary>
		public static float getMinX16x9()
		{
			return Mathf.Max(getLeftBottomPoint().x, -9.6f);
		}


		public static float getMaxX16x9()
		{
			return Mathf.Min(getRightTopPoint().x, 9.6f);
		}


		public static float getMinX21x9()
		{
			return Mathf.Max(getLeftBottomPoint().x, -12.8f);
		}


		public static float getMaxX21x9()
		{
			return Mathf.Min(getRightTopPoint().x, 12.8f);
		}


		public static float getMaxY()
		{
			return Mathf.Min(getRightTopPoint().y, 5.4f);
		}


		public static float getMinY()
		{
			return Mathf.Max(getLeftBottomPoint().y, -5.4f);
		}


		/// <summary>
		/// Keeps a window of the given width fully on screen. If the window is wider than the
		/// screen, the Max step runs last, so the window's left edge is aligned to the screen's
		/// left edge.
		/// </summary>
		public static float getClampedX(float centerX, float windowWidth)
		{
			float clampedX;
			clampedX = Mathf.Min(centerX, getRightTopPoint().x - windowWidth / 2f);
			clampedX = Mathf.Max(clampedX, getLeftTopPoint().x + windowWidth / 2f);
			return clampedX;
		}


		public static float getClampedY(float centerY, float windowHeight)
		{
			float clampedY;
			clampedY = Mathf.Min(centerY, getRightTopPoint().y - windowHeight / 2f);
			clampedY = Mathf.Max(clampedY, getLeftBottomPoint().y + windowHeight / 2f);
			return clampedY;
		}


		/// <summary>
		/// Converts both points through Core.mainCamera, while the depth range comes from the given
		/// camera's clip planes. Min and Max let any two opposite corners be passed, in either
		/// order.
		/// </summary>
		public static Bounds getViewportBounds(Camera camera, Vector3 screenPosition1, Vector3 screenPosition2)
		{
			var viewportPosition1 = Core.mainCamera.ScreenToViewportPoint(screenPosition1);
			var viewportPosition2 = Core.mainCamera.ScreenToViewportPoint(screenPosition2);
			var minimumViewportPoint = Vector3.Min(viewportPosition1, viewportPosition2);
			var maximumViewportPoint = Vector3.Max(viewportPosition1, viewportPosition2);
			minimumViewportPoint.z = camera.nearClipPlane;
			maximumViewportPoint.z = camera.farClipPlane;
			var viewportBounds = new Bounds();
			viewportBounds.SetMinMax(minimumViewportPoint, maximumViewportPoint);
			return viewportBounds;
		}
	}
}
