/*
 * Cubic easing from startValue to startValue+deltaValue over duration. easeIn follows t³, so
 * halfway gives startValue+0.125·deltaValue, and easeOut is its mirror image.
 */
namespace ni.tween.ease
{
	public static class EaseCubic {

		public static float easeIn (float curTime, float duration, float startValue , float deltaValue)
		{
			return deltaValue*(curTime/=duration)*curTime*curTime + startValue;
		}

		public static float easeOut (float curTime, float duration, float startValue , float deltaValue)
		{
			return deltaValue*((curTime=curTime/duration-1)*curTime*curTime + 1) + startValue;
		}

		public static float easeInOut (float curTime, float duration, float startValue , float deltaValue)
		{
			// curTime is scaled to 0..2. At curTime = duration/2 the second branch gives (−1)³+2 =
			// 1, which is startValue+deltaValue/2.
			if ((curTime/=duration/2) < 1) return deltaValue/2*curTime*curTime*curTime + startValue;
			return deltaValue/2*((curTime-=2)*curTime*curTime + 2) + startValue;
		}

		public static float easeOutIn (float curTime, float duration, float startValue , float deltaValue)
		{
			if (curTime < duration/2) return deltaValue/2*((curTime=curTime*2/duration-1)*curTime*curTime + 1)+startValue;
			return deltaValue/2*(curTime=(curTime*2-duration)/duration)*curTime*curTime + startValue + deltaValue/2;
		}
	}
}
