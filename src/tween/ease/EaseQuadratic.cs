/*
 * Quadratic easing with t the fraction of the duration: ease-in uses t², ease-out uses 2t - t²,
 * and the in-out and out-in forms run each half over deltaValue/2.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseQuadratic
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            return deltaValue * (curTime /= duration) * curTime + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // -t(t-2) equals 2t - t², so half the duration gives 0.75 of deltaValue.
            return -deltaValue * (curTime = curTime / duration) * (curTime - 2) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if ((curTime /= duration / 2f) < 1) return deltaValue / 2f * curTime * curTime + startValue;
            return -deltaValue / 2f * ((--curTime) * (curTime - 2) - 1) + startValue;
        }

        public static float easeOutIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime < duration / 2f)
                return -(deltaValue / 2f) * (curTime = (curTime * 2f) / duration) * (curTime - 2) + startValue;

            // The second half starts from the midpoint startValue + deltaValue/2 and eases in over
            // the rest.
            return deltaValue / 2f * (curTime = (curTime * 2f - duration) / duration) * curTime + (startValue + deltaValue / 2f);
        }
    }
}
