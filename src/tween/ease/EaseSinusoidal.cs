/*
 * Sine-based easing with t the fraction of the duration: a quarter wave for ease-in and ease-out,
 * a half wave for in-out, and a quarter wave over each half of deltaValue for out-in.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseSinusoidal
    {
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            return -deltaValue * Mathf.Cos(curTime / duration * (Mathf.PI / 2f)) + deltaValue + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            return deltaValue * Mathf.Sin(curTime / duration * (Mathf.PI / 2f)) + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            return -deltaValue / 2f * (Mathf.Cos(Mathf.PI * curTime / duration) - 1f) + startValue;
        }

        public static float easeOutIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime < duration / 2f)
                return deltaValue / 2f * Mathf.Sin(curTime * 2f / duration * (Mathf.PI / 2f)) + startValue;

            // At half the duration the cosine is 1, giving startValue + deltaValue/2; at the end
            // it is 0, giving startValue + deltaValue.
            return -(deltaValue / 2f) * Mathf.Cos((curTime * 2f - duration) / duration * (Mathf.PI / 2f)) + deltaValue / 2f + (startValue + deltaValue / 2f);
        }
    }
}
