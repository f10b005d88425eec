// Stand-in for the Spine runtime's Unity namespace (Spine.Unity): src names the namespace only, so it holds
// one empty component to exist.
namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.MonoBehaviour
	{
	}
}
