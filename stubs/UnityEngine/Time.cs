// Stand-in for the Unity engine's Time: a virtual clock that the frame loop advances by exactly 1/60 s a
// frame, so every run is repeatable.
namespace UnityEngine
{
	public static class Time
	{
		public const float FRAME = 1f / 60f;

		public static float deltaTime { get; internal set; } = FRAME;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}
