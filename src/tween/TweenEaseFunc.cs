namespace ni.tween
{
	/// <summary>
	/// An easing function: the value at curTime in [0, duration], from startValue to startValue + deltaValue.
	/// </summary>
	public delegate float TweenEaseFunc(float curTime, float duration, float startValue, float deltaValue);
}
