/*
 * Quintic easing with t the fraction of the duration: ease-in uses t⁵, ease-out uses (t-1)⁵ + 1,
 * and the in-out and out-in forms split the change into two halves of deltaValue/2.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseQuintic
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            return deltaValue * (curTime /= duration) * curTime * curTime * curTime * curTime + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // The odd power keeps the negative sign of t-1, so adding 1 is enough; half the
            // duration gives 0.96875 of deltaValue.
            return deltaValue * ((curTime = curTime / duration - 1) * curTime * curTime * curTime * curTime + 1) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if ((curTime = curTime / (duration / 2f)) < 1) return deltaValue / 2f * curTime * curTime * curTime * curTime * curTime + startValue;
            return deltaValue / 2f * ((curTime -= 2) * curTime * curTime * curTime * curTime + 2) + startValue;
        }

        public static float easeOutIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime < duration / 2f)
                return deltaValue / 2f * ((curTime = curTime * 2f / duration - 1) * curTime * curTime * curTime * curTime + 1) + startValue;

            // The second half eases in from the midpoint startValue + deltaValue/2 to startValue +
            // deltaValue.
            return deltaValue / 2f * (curTime = (curTime * 2f - duration) / duration) * curTime * curTime * curTime * curTime + (startValue + deltaValue / 2f);
        }
    }
}
