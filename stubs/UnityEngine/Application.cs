// Stand-in for the Unity engine's Application: paths, platform and play state of the player stand-in.
namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The project's Assets folder, relative to the working directory (the project root).</summary>
		public static string dataPath { get; set; } = "Assets";

		/// <summary>Where saves go: a folder the player chooses, ./saves by default.</summary>
		public static string persistentDataPath { get; set; } = "saves";

		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get; internal set; } = true;
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}
}
