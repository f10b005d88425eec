/*
 * Declares the parameterless callback that a tween takes through setTweenCompletedDelegate.
 */
namespace ni.tween
{
	public delegate void TweenCompleted();
}
