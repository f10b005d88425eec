/*
 * Quartic easing with t the fraction of the duration: ease-in uses t⁴, ease-out uses 1 - (t-1)⁴,
 * and the in-out and out-in forms split the change into two halves of deltaValue/2.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseQuartic
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            return deltaValue * (curTime /= duration) * curTime * curTime * curTime + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // At half the duration (t-1)⁴ is 0.0625, so the result is startValue + 0.9375 ×
            // deltaValue.
            return -deltaValue * ((curTime = curTime / duration - 1) * curTime * curTime * curTime - 1) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if ((curTime /= duration / 2f) < 1) return deltaValue / 2f * curTime * curTime * curTime * curTime + startValue;
            // curTime runs 0..2 over the whole duration, and subtracting 2 measures the second
            // half back from its end.
            return -deltaValue / 2 * ((curTime -= 2) * curTime * curTime * curTime - 2) + startValue;
        }

        public static float easeOutIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime < duration / 2f)
                return -(deltaValue / 2f) * ((curTime = curTime * 2f / duration - 1) * curTime * curTime * curTime - 1) + startValue;

            return deltaValue / 2f * (curTime = (curTime * 2f - duration) / duration) * curTime * curTime * curTime + (startValue + deltaValue / 2f);
        }
    }
}
