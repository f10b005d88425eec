/*
 * Linear easing, the default of Tween: half the duration gives startValue plus half of deltaValue.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public static class EaseLinear
    {
        public static float easeNone(float curTime, float duration, float startValue, float deltaValue)
        {
            return deltaValue * curTime / (duration) + startValue;
        }
    }
}
