// Stand-in for the Unity engine's scenes: a scene is a name and the root objects in it; objects given to
// DontDestroyOnLoad live in their own scene that is never unloaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal SceneData data;

		public string name
		{
			get { return data?.name; }
		}

		public bool isLoaded
		{
			get { return data != null && data.loaded; }
		}

		public bool IsValid()
		{
			return data != null;
		}

		public int rootCount
		{
			get { return GetRootGameObjects().Length; }
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in GameObject.allObjects())
			{
				if (go.transform.parent == null && go.myScene.data == data)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.data == b.data;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.data != b.data;
		}

		public override bool Equals(object obj)
		{
			return obj is Scene s && s.data == data;
		}

		public override int GetHashCode()
		{
			return data == null ? 0 : data.GetHashCode();
		}
	}

	internal class SceneData
	{
		public string name;
		public bool loaded = true;
	}

	public static class SceneManager
	{
		private static readonly List<Scene> ourScenes = new List<Scene>();
		private static Scene ourActive;
		internal static readonly Scene dontDestroyOnLoadScene = new Scene { data = new SceneData { name = "DontDestroyOnLoad" } };

		public static int sceneCount
		{
			get { return ourScenes.Count; }
		}

		public static Scene GetSceneAt(int index)
		{
			return ourScenes[index];
		}

		public static Scene GetActiveScene()
		{
			if (ourActive.data == null)
			{
				ourActive = CreateScene("SampleScene");
			}
			return ourActive;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			ourActive = scene;
			return true;
		}

		public static Scene CreateScene(string sceneName)
		{
			Scene scene = new Scene { data = new SceneData { name = sceneName } };
			ourScenes.Add(scene);
			return scene;
		}
	}
}
