/*
 * Declares a tween that advances by update(deltaTime) over a set duration, reports completion to a
 * TweenCompleted delegate and builds further tweens through nextTween.
 */
namespace ni.tween
{
	public interface ITween
	{
		bool isUseGameplayTime();
		void setTweenCompletedDelegate(TweenCompleted tweenCompleted);
		void setDuration(float duration);
		void rewind();
		ITween nextTween(float duration, object finishValue, TweenEaseFunc tweenFunction = null, TweenSetter tweenSetter = null);
		bool isCompleted();
		float remainingTime();
		void update(float deltaTime);
		void destroy();
	}
}
