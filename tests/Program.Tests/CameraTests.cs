/*
 * Checks CameraUtils against the global Screen size: it fits the orthographic half height to the
 * aspect ratio, and it clears a named layer's bit from the culling mask.
 */
using ni.camera;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	public class CameraTests
	{
		[Fact]
		public void cameraFitsBetween4x3And21x9AndDropsExcludedLayers()
		{
			Camera camera = new GameObject("CameraTestsCamera").AddComponent<Camera>();
			camera.orthographic = true;
			try
			{
				Screen.SetResolution(1024, 1024, false);
				CameraUtils.adjustBetween_21x9_And_4x3(camera, 5.4f);
				// Narrower than 4:3: the half height grows by 4:3 / aspect so the 4:3 width still shows.
				Assert.Equal(7.2f, camera.orthographicSize, 4);

				Screen.SetResolution(1280, 720, false);
				CameraUtils.adjustBetween_21x9_And_4x3(camera, 5.4f);
				// 1280x720 is 16:9, inside the 4:3 to 21:9 range, so the given 5.4 is kept.
				Assert.Equal(5.4f, camera.orthographicSize, 4);

				int offscreen = LayerMask.NameToLayer("Offscreen");
				CameraUtils.excludeLayer(camera, "Offscreen");
				Assert.Equal(0, camera.cullingMask & (1 << offscreen));
				Assert.NotEqual(0, camera.cullingMask & 1);
			}
			finally
			{
				// Screen size is shared with later tests, so it is set back to 16:9 and the camera
				// object destroyed even if an assertion fails.
				Screen.SetResolution(1280, 720, false);
				Object.DestroyImmediate(camera.gameObject);
			}
		}
	}
}
