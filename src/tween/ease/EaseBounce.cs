/*
 * Bounce easing from startValue to startValue+deltaValue over duration, built from four parabolic
 * arcs on normalised time. easeOut bounces into the end value, easeIn mirrors it in both time and
 * value, and the two mixed forms run one shape over each half of the time and the change.
 */
namespace ni.tween.ease
{
	public static class EaseBounce {

		public static float easeOut (float curTime, float duration, float startValue , float deltaValue)
		{
			// 7.5625 is 2.75 squared, so the first arc reaches exactly 1 at t = 1/2.75. Each later
			// arc is centred at 1.5, 2.25 or 2.625 over 2.75 and lifted by 0.75, 0.9375 or
			// 0.984375, so it touches 1 at its edges and the curve ends at 1 when t = 1.
			if ((curTime/=duration) < (1/2.75f)) return deltaValue*(7.5625f*curTime*curTime) + startValue;
			if (curTime < (2/2.75f)) return deltaValue*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f) + startValue;
			if (curTime < (2.5f/2.75f)) return deltaValue*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f) + startValue;
			return deltaValue*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f) + startValue;
		}

		public static float easeIn (float curTime, float duration, float startValue , float deltaValue)
		{
			// Evaluates the easeOut shape at the reversed time (duration−curTime)/duration and
			// subtracts it from deltaValue. At curTime 0 the reversed time is 1, the shape gives
			// 1, and the result is startValue.
			if ((curTime=(duration-curTime)/duration) < (1/2.75f)) return deltaValue-(deltaValue*(7.5625f*curTime*curTime)) + startValue;
			if (curTime < (2/2.75f)) return deltaValue-(deltaValue*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f)) + startValue;
			if (curTime < (2.5f/2.75f)) return deltaValue-(deltaValue*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f)) + startValue;
			return deltaValue-(deltaValue*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f)) + startValue;
		}

		public static float easeInOut (float curTime, float duration, float startValue , float deltaValue)
		{
			// The first half uses the mirrored easeIn shape over half the change. The second half
			// uses the easeOut shape scaled by 0.5 and lifted by deltaValue/2.
			if (curTime < duration/2) {
			if ((curTime=(duration-curTime*2)/duration) < (1/2.75f)) return (deltaValue-(deltaValue*(7.5625f*curTime*curTime)))*0.5f + startValue;
			if (curTime < (2/2.75f)) return (deltaValue-(deltaValue*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f)))*0.5f + startValue;
			if (curTime < (2.5f/2.75f)) return (deltaValue-(deltaValue*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f)))*0.5f + startValue;
			return (deltaValue-(deltaValue*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f)))*0.5f + startValue;
		}
			if ((curTime=(curTime*2-duration)/duration) < (1/2.75f)) return deltaValue*(7.5625f*curTime*curTime)*0.5f + deltaValue*0.5f + startValue;
			if (curTime < (2/2.75f)) return deltaValue*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f)*0.5f + deltaValue*0.5f + startValue;
			if (curTime < (2.5f/2.75f)) return deltaValue*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f)*0.5f + deltaValue*0.5f + startValue;
			return deltaValue*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f)*0.5f + deltaValue*0.5f + startValue;
	}

		public static float easeOutIn (float curTime, float duration, float startValue , float deltaValue)
		{
			// The first half is the easeOut shape over half the change, so it reaches
			// startValue+deltaValue/2 at the midpoint.
			if (curTime < duration/2)  {
			if ((curTime=curTime*2/duration) < (1/2.75f)) return deltaValue/2*(7.5625f*curTime*curTime) + startValue;
			if (curTime < (2/2.75f)) return deltaValue/2*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f) + startValue;
			if (curTime < (2.5f/2.75f)) return deltaValue/2*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f) + startValue;
			return deltaValue/2*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f) + startValue;
		}
			// Maps curTime from duration/2 to duration onto reversed time from 1 down to 0. The
			// value therefore starts at startValue+deltaValue/2 and ends at startValue+deltaValue.
			if ((curTime=(duration-(curTime*2-duration))/duration) < (1/2.75f)) return deltaValue/2-(deltaValue/2*(7.5625f*curTime*curTime)) + (startValue + deltaValue/2);
			if (curTime < (2/2.75f)) return deltaValue/2-(deltaValue/2*(7.5625f*(curTime-=(1.5f/2.75f))*curTime + 0.75f)) + (startValue + deltaValue/2);
			if (curTime < (2.5f/2.75f)) return deltaValue/2-(deltaValue/2*(7.5625f*(curTime-=(2.25f/2.75f))*curTime + 0.9375f)) + (startValue + deltaValue/2);
			return deltaValue/2-(deltaValue/2*(7.5625f*(curTime-=(2.625f/2.75f))*curTime + 0.984375f)) + (startValue + deltaValue/2);
	}
	}
}
