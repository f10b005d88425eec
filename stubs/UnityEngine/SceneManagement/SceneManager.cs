// Stand-in for the Unity engine's scenes: a scene is a name and the root objects in it; objects given to
// DontDestroyOnLoad live in their own scene that is never unloaded. There are no scene files: LoadScene
// makes an empty scene of that name.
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

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		private static readonly List<Scene> myScenes = new List<Scene>();
		private static Scene myActive;
		internal static readonly Scene dontDestroyOnLoadScene = new Scene { data = new SceneData { name = "DontDestroyOnLoad" } };

		/// <summary>The number of loaded scenes.</summary>
		public static int sceneCount
		{
			get { return myScenes.Count; }
		}

		public static Scene GetSceneAt(int index)
		{
			return myScenes[index];
		}

		/// <summary>A loaded scene of that name, or an invalid scene.</summary>
		public static Scene GetSceneByName(string name)
		{
			return myScenes.Find(s => s.name == name);
		}

		public static Scene GetActiveScene()
		{
			if (myActive.data == null)
			{
				myActive = CreateScene("SampleScene");
			}
			return myActive;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			myActive = scene;
			return true;
		}

		public static Scene CreateScene(string sceneName)
		{
			Scene scene = new Scene { data = new SceneData { name = sceneName } };
			myScenes.Add(scene);
			return scene;
		}

		/// <summary>Single mode unloads every loaded scene; then an empty scene of that name is loaded and made
		/// active.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (Scene scene in myScenes.ToArray())
				{
					unload(scene);
				}
			}
			myActive = CreateScene(sceneName);
		}

		/// <summary>The scene's objects are destroyed at the end of the frame; those given to DontDestroyOnLoad
		/// are not in it. As in Unity, the last loaded scene is not unloaded (null is returned).</summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded || !myScenes.Contains(scene))
			{
				return null;
			}
			if (myScenes.Count == 1)
			{
				Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported");
				return null;
			}
			unload(scene);
			return new AsyncOperation();
		}

		private static void unload(Scene scene)
		{
			foreach (GameObject root in scene.GetRootGameObjects())
			{
				Object.Destroy(root);
			}
			scene.data.loaded = false;
			myScenes.Remove(scene);
			if (myActive == scene)
			{
				myActive = myScenes.Count > 0 ? myScenes[0] : default(Scene);
			}
		}
	}
}

namespace UnityEngine
{
	/// <summary>What UnloadSceneAsync returns; src does not read it.</summary>
	public class AsyncOperation
	{
	}
}
