// Stand-in for the Unity engine's Input, fed by the player stand-in from typed commands.
namespace UnityEngine
{
	public static class Input
	{
		internal static void endFrame()
		{
		}
	}
}
