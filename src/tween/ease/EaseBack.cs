/*
 * Back easing maps curTime in 0..duration to a value from startValue to startValue+deltaValue,
 * swinging past the ends by the factor 1.70158. easeOutIn runs the easeOut shape to the midpoint,
 * then the easeIn shape for the second half.
 */
namespace ni.tween.ease
{
	public static class EaseBack {

		public static float easeIn (float curTime, float duration, float startValue , float deltaValue)
		{
			// 2.70158 is 1.70158 + 1. At half time the result is startValue − 0.0877·deltaValue,
			// so the value dips below the start before rising.
			return deltaValue * (curTime/=duration) * curTime * ( 2.70158f * curTime - 1.70158f ) + startValue;
		}

		public static float easeOut (float curTime, float duration, float startValue , float deltaValue)
		{
			return deltaValue * ((curTime=curTime/duration-1)*curTime*(2.70158f*curTime + 1.70158f) + 1) + startValue;
		}

		public static float easeInOut (float curTime, float duration, float startValue , float deltaValue)
		{
			var s = 1.70158f;
			// Each branch multiplies s by 1.525 once, which gives a wider swing for the in-out
			// form.
			if ((curTime/=duration/2) < 1) return deltaValue/2*(curTime*curTime*(((s*=(1.525f))+1)*curTime - s)) + startValue;
			return deltaValue/2*((curTime-=2)*curTime*(((s*=(1.525f))+1)*curTime + s) + 2) + startValue;
		}

		public static float easeOutIn (float curTime, float duration, float startValue , float deltaValue)
		{
			var s = 1.70158f;
			if (curTime < duration/2) return deltaValue /2*((curTime=curTime * 2 /duration - 1)*curTime*((s + 1)*curTime + s) + 1) + startValue;
			return deltaValue/2*(curTime=(curTime * 2 -duration)/duration)*curTime*((s + 1)*curTime - s) + (startValue + deltaValue/2);
		}
	}
}
