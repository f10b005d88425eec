namespace ni.tween
{
	/// <summary>
	/// Receives each tweened value, boxed.
	/// </summary>
	public delegate void TweenSetter(object value);
}
