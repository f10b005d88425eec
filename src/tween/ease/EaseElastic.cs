/*
 * Elastic easing: the value overshoots and oscillates around the target along a sine wave whose
 * size grows or decays by powers of two. The instance methods use a stored amplitude and period,
 * and the static factories hand them out as TweenEaseFunc delegates, one new instance per factory
 * call. The static four-argument methods derive the period from the duration, use deltaValue as
 * the amplitude and keep no state. Every variant except punch returns exactly startValue at time 0
 * and exactly startValue + deltaValue at the end.
 */
using UnityEngine;

namespace ni.tween.ease
{
    public class EaseElastic
    {
        /// <summary>
        /// The ease methods overwrite it with deltaValue when it is 0 or below the absolute value
        /// of deltaValue, and that value stays for later calls on the same instance.
        /// </summary>
        private float myAmplitude;
        /// <summary>
        /// When 0, the first call sets it from that call's duration (0.3 of it, or 0.45 for
        /// in-out), and later calls keep that value even if the duration changes.
        /// </summary>
        private float myPeriod;

        public EaseElastic(float amplitude, float period)
        {
            myAmplitude = amplitude;
            myPeriod = period;
        }

        public float easeInParams(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            // Normalizes curTime to a 0..1 fraction of the duration inside the test, so the code
            // below works with the fraction.
            if ((curTime = curTime / duration) == 1)
                return startValue + deltaValue;

            if (myPeriod == 0)
                myPeriod = duration * 0.3f;

            // Phase shift in time units, chosen so the curve lands on startValue + deltaValue at
            // the end. With amplitude equal to deltaValue, s = period/4 makes the sine argument
            // -π/2 at the end, so the result is -(delta·1·-1) + start = start + delta. The asin
            // form instead makes the sine -delta/amplitude there, which lands on the same value.
            float s;
            if (myAmplitude == 0 || myAmplitude < Mathf.Abs(deltaValue))
            {
                myAmplitude = deltaValue;
                s = myPeriod / 4;
            }
            else
            {
                s = (myPeriod / (2 * Mathf.PI)) * Mathf.Asin(deltaValue / myAmplitude);
            }

            // curTime -= 1 shifts the fraction to -1..0, so 2^(10·t) grows from about 0.001 to 1;
            // multiplying by duration turns the fraction back into time, the unit the period is
            // measured in.
            return -(myAmplitude * Mathf.Pow(2, 10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod)) + startValue;
        }

        public float easeOutParams(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            if ((curTime = curTime / duration) == 1)
                return startValue + deltaValue;

            if (myPeriod == 0)
                myPeriod = duration * 0.3f;

            float s;
            if (myAmplitude == 0 || myAmplitude < Mathf.Abs(deltaValue))
            {
                myAmplitude = deltaValue;
                s = myPeriod / 4;
            }
            else
            {
                s = (myPeriod / (2 * Mathf.PI)) * Mathf.Asin(deltaValue / myAmplitude);
            }

            // The decaying factor 2^(-10·t) starts at 1, where the sine is -1 under the period/4
            // shift, so the result begins at startValue; the factor shrinks to about 0.001 near
            // the end.
            return myAmplitude * Mathf.Pow(2, -10 * curTime) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod) + deltaValue + startValue;
        }

        public float easeInOutParams(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            // Normalizes to half-durations, so curTime runs 0..2 and the two halves meet at 1.
            if ((curTime = curTime / (duration / 2)) == 2)
                return startValue + deltaValue;

            if (myPeriod == 0)
                myPeriod = duration * 0.3f * 1.5f;

            float s;
            if (myAmplitude == 0 || myAmplitude < Mathf.Abs(deltaValue))
            {
                myAmplitude = deltaValue;
                s = myPeriod / 4;
            }
            else
            {
                s = (myPeriod / (2 * Mathf.PI)) * Mathf.Asin(deltaValue / myAmplitude);
            }

            // Runs a half-height ease-in; at curTime 1 both branches give startValue +
            // deltaValue/2 when the amplitude equals deltaValue.
            if (curTime < 1)
            {
                return -0.5f * (myAmplitude * Mathf.Pow(2, 10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod)) + startValue;
            }

            return myAmplitude * Mathf.Pow(2, -10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod) * 0.5f + deltaValue + startValue;
        }

        public float easeOutInParams(float curTime, float duration, float startValue, float deltaValue)
        {
            // Each half covers half of the change: an ease-out from startValue to the midpoint,
            // then an ease-in from the midpoint to startValue + deltaValue. The amplitude is also
            // compared against this halved delta.
            deltaValue /= 2f;
            float s;

            if (curTime < duration / 2f)
            {
                // Doubles curTime and then divides by duration, mapping the first half onto the
                // 0..1 fraction.
                if ((curTime = curTime * 2f) == 0)
                    return startValue;

                if ((curTime = curTime / duration) == 1)
                    return startValue + deltaValue;

                if (myPeriod == 0)
                    myPeriod = duration * 0.3f;

                if (myAmplitude == 0 || myAmplitude < Mathf.Abs(deltaValue))
                {
                    myAmplitude = deltaValue;
                    s = myPeriod / 4;
                }
                else
                {
                    s = (myPeriod / (2 * Mathf.PI)) * Mathf.Asin(deltaValue / myAmplitude);
                }

                return myAmplitude * Mathf.Pow(2, -10 * curTime) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod) + deltaValue + startValue;
            }
            else
            {
                // Maps the second half onto a fresh 0..1 fraction; at exactly half the duration it
                // returns the midpoint.
                if ((curTime = curTime * 2f - duration) == 0)
                    return startValue + deltaValue;

                if ((curTime = curTime / duration) == 1)
                    return startValue + deltaValue + deltaValue;

                if (myPeriod == 0)
                    myPeriod = duration * 0.3f;

                if (myAmplitude == 0 || myAmplitude < Mathf.Abs(deltaValue))
                {
                    myAmplitude = deltaValue;
                    s = myPeriod / 4;
                }
                else
                {
                    s = (myPeriod / (2 * Mathf.PI)) * Mathf.Asin(deltaValue / myAmplitude);
                }

                return -(myAmplitude * Mathf.Pow(2, 10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / myPeriod)) + (startValue + deltaValue);
            }
        }

        public static TweenEaseFunc easeIn(float amplitude, float period)
        {
            return new TweenEaseFunc(new EaseElastic(amplitude, period).easeInParams);
        }

        public static TweenEaseFunc easeOut(float amplitude, float period)
        {
            return new TweenEaseFunc(new EaseElastic(amplitude, period).easeOutParams);
        }

        public static TweenEaseFunc easeInOut(float amplitude, float period)
        {
            return new TweenEaseFunc(new EaseElastic(amplitude, period).easeInOutParams);
        }

        public static TweenEaseFunc easeOutIn(float amplitude, float period)
        {
            return new TweenEaseFunc(new EaseElastic(amplitude, period).easeOutInParams);
        }

        /// <summary>
        /// Uses a period of 0.3 of the duration, deltaValue as the amplitude and a shift of
        /// period/4, which is the same curve a delegate from easeIn(0, 0) produces on its first
        /// call.
        /// </summary>
        public static float easeIn(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            if ((curTime = curTime / duration) == 1)
                return startValue + deltaValue;

            float period = duration * 0.3f;
            float amplitude = deltaValue;

            float s = period / 4;

            return -(amplitude * Mathf.Pow(2, 10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / period)) + startValue;
        }

        public static float easeOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            if ((curTime = curTime / duration) == 1)
                return startValue + deltaValue;

            float period = duration * 0.3f;
            float amplitude = deltaValue;

            float s = period / 4;

            return amplitude * Mathf.Pow(2, -10 * curTime) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / period) + deltaValue + startValue;
        }

        public static float easeInOut(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return startValue;

            if ((curTime = curTime / (duration / 2)) == 2)
                return startValue + deltaValue;

            // Uses the longer period of 0.45 of the duration, as the instance in-out version does.
            float period = duration * 0.3f * 1.5f;
            float amplitude = deltaValue;

            float s = period / 4;

            if (curTime < 1)
            {
                return -0.5f * (amplitude * Mathf.Pow(2, 10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / period)) + startValue;
            }

            return amplitude * Mathf.Pow(2, -10 * (curTime -= 1)) * Mathf.Sin((curTime * duration - s) * (2 * Mathf.PI) / period) * 0.5f + deltaValue + startValue;
        }

        /// <summary>
        /// Returns an offset that starts and ends at 0 rather than a position, and ignores
        /// startValue. The period 0.3 is measured in fractions of the duration, giving about 3.3
        /// swings, and the swing size decays from deltaValue; for example, at fraction 0.075 the
        /// sine is 1 and the result is about 0.59 × deltaValue.
        /// </summary>
        public static float punch(float curTime, float duration, float startValue, float deltaValue)
        {
            if (curTime == 0)
                return 0;

            if ((curTime = curTime / duration) == 1)
                return 0;

            float period = 0.3f;
            float amplitude = deltaValue;

            return amplitude * Mathf.Pow(2, -10 * curTime) * Mathf.Sin(curTime * (2 * Mathf.PI) / period);
        }
    }
}
