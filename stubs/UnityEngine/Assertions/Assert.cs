// Stand-in for the Unity engine's UnityEngine.Assertions: src names the namespace only, so it holds Assert
// without members, to exist.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
