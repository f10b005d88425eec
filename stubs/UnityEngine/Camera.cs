// Stand-in for the Unity engine's Camera: renders nothing, but converts between screen, viewport and
// world space through its projection and its transform, as Unity does. The projection is orthographic, as
// every camera of the game is.
// Camera.main is the first enabled camera tagged MainCamera; when there is none, one is made as the first
// scene's "Main Camera" would be: orthographic, half height 5.4, at z -10, kept across scene loads.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float myOrthographicSize = 5f;
		private float myNear = 0.3f;
		private float myFar = 1000f;
		private bool myHasCustomProjection;
		private Matrix4x4 myProjection;

		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.transform.position = new Vector3(0f, 0f, -10f);
				Camera created = go.AddComponent<Camera>();
				created.orthographic = true;
				created.orthographicSize = 5.4f;
				DontDestroyOnLoad(go);
				return created;
			}
		}

		public bool orthographic { get; set; }

		/// <summary>Half the height of the view in world units.</summary>
		public float orthographicSize
		{
			get { return myOrthographicSize; }
			set { myOrthographicSize = value; }
		}

		public float nearClipPlane
		{
			get { return myNear; }
			set { myNear = value; }
		}

		public float farClipPlane
		{
			get { return myFar; }
			set { myFar = value; }
		}

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		/// <summary>Made from the camera's settings until one is set; ResetProjectionMatrix goes back to that.</summary>
		public Matrix4x4 projectionMatrix
		{
			get { return myHasCustomProjection ? myProjection : defaultProjection(); }
			set
			{
				myProjection = value;
				myHasCustomProjection = true;
			}
		}

		public void ResetProjectionMatrix()
		{
			myHasCustomProjection = false;
		}

		private Matrix4x4 defaultProjection()
		{
			Matrix4x4 m = Matrix4x4.zero;
			float depth = myFar - myNear;
			m.m00 = 1f / (myOrthographicSize * aspect);
			m.m11 = 1f / myOrthographicSize;
			m.m22 = -2f / depth;
			m.m23 = -(myFar + myNear) / depth;
			m.m33 = 1f;
			return m;
		}

		/// <summary>World to camera space: camera space looks down its -z axis, as OpenGL's.</summary>
		private Matrix4x4 worldToCamera()
		{
			Matrix4x4 flip = Matrix4x4.identity;
			flip.m22 = -1f;
			return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		}

		/// <summary>z of the result is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = worldToCamera().MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) / 2f * pixelWidth, (clip.y / w + 1f) / 2f * pixelHeight, -c.z);
		}

		/// <summary>z of the point is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float ndcX = position.x / pixelWidth * 2f - 1f;
			float ndcY = position.y / pixelHeight * 2f - 1f;
			float zc = -position.z;
			float w = p.m32 * zc + p.m33;
			float xc = (ndcX * w - p.m02 * zc - p.m03) / p.m00;
			float yc = (ndcY * w - p.m12 * zc - p.m13) / p.m11;
			return worldToCamera().inverse.MultiplyPoint3x4(new Vector3(xc, yc, zc));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 screen = WorldToScreenPoint(position);
			return new Vector3(screen.x / pixelWidth, screen.y / pixelHeight, screen.z);
		}

		/// <summary>From the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, myNear));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, myFar));
			return new Ray(near, far - near);
		}
	}
}
