/*
 * Circular easing along a quarter circle from startValue to startValue+deltaValue, in in, out,
 * in-out and out-in forms. curTime must stay within 0..duration, because beyond that 1−t² goes
 * negative and Mathf.Sqrt returns NaN.
 */
using UnityEngine;

namespace ni.tween.ease
{
	public static class EaseCircular {

		public static float easeIn (float curTime, float duration, float startValue , float deltaValue)
		{
			return -deltaValue * (Mathf.Sqrt(1-(curTime/=duration) * curTime ) - 1 ) + startValue;
		}

		public static float easeOut (float curTime, float duration, float startValue , float deltaValue)
		{
			return deltaValue * Mathf.Sqrt (1-(curTime=curTime/duration-1)*curTime)+startValue;
		}

		public static float easeInOut (float curTime, float duration, float startValue , float deltaValue)
		{
			// curTime is scaled to 0..2. The first half curves up to deltaValue/2, and the second
			// half, shifted back by 2, completes the circle.
			if ((curTime/=duration/2) < 1) return -deltaValue/2 * (Mathf.Sqrt(1-curTime*curTime) - 1) + startValue;
			return deltaValue/2*(Mathf.Sqrt(1-(curTime-=2)*curTime) + 1) + startValue;
		}

		public static float easeOutIn (float curTime, float duration, float startValue , float deltaValue)
		{
			if (curTime < duration/2)
				return deltaValue/2* Mathf.Sqrt(1-(curTime=curTime*2/duration-1)*curTime) + startValue;
			return -deltaValue/2*(Mathf.Sqrt(1-(curTime=(curTime*2-duration)/duration)*curTime)-1) + (startValue + deltaValue/2);
		}
	}
}
