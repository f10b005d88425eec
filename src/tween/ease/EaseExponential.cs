/*
 * Exponential easing built on powers of two, with t the fraction of the duration: ease-in follows
 * 2^(10·(t-1)), ease-out follows 1 - 2^(-10·t), and the in-out and out-in forms run one of these
 * over each half of deltaValue.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseExponential
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            // The formula gives about startValue + 0.001 × deltaValue at time 0, so time 0 is
            // special-cased to return startValue exactly.
            return (curTime == 0) ? startValue : deltaValue * Mathf.Pow(2, 10 * (curTime / duration - 1)) + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            // The formula stops about 0.001 × deltaValue short at the end, so the end returns the
            // exact target.
            return (curTime == duration) ? startValue + deltaValue : deltaValue * (-Mathf.Pow(2, -10 * curTime / duration) + 1) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            if (curTime == duration)
                return startValue + deltaValue;

            if ((curTime /= duration / 2) < 1)
                return deltaValue / 2 * Mathf.Pow(2, 10 * (curTime - 1)) + startValue;

            return deltaValue / 2 * (-Mathf.Pow(2, -10 * --curTime) + 2) + startValue;
        }

        public static float easeOutIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime < duration / 2)
            {
                return (curTime * 2 == duration) ? startValue + deltaValue / 2f : deltaValue / 2 * (1 - Mathf.Pow(2, -10 * curTime * 2f / duration)) + startValue;
            }

            // The second half eases in from the midpoint startValue + deltaValue/2 and returns
            // that midpoint exactly at half the duration.
            return curTime * 2 - duration == 0 ? startValue + deltaValue / 2 : deltaValue / 2f * Mathf.Pow(2, 10 * (((curTime * 2) - duration) / duration - 1)) + startValue + deltaValue / 2f;
        }
    }
}
