/*
 * Runs every listed ease function through the same endpoint check, and compares the back and
 * elastic eases with values worked from their formulas. As the endpoint check shows, each function
 * takes time, duration, start and change, in that order.
 */
using System.Collections.Generic;
using ni.tween;
using ni.tween.ease;
using Xunit;

namespace Program.Tests
{
	public class EaseTests
	{
		/// <summary>
		/// Wraps each function in a one-item array, the row shape that MemberData hands to the
		/// theory's single parameter.
		/// </summary>
		public static IEnumerable<object[]> Eases()
		{
			TweenEaseFunc[] all =
			{
				EaseLinear.easeNone,
				EaseQuadratic.easeIn, EaseQuadratic.easeOut, EaseQuadratic.easeInOut, EaseQuadratic.easeOutIn,
				EaseCubic.easeIn, EaseCubic.easeOut, EaseCubic.easeInOut, EaseCubic.easeOutIn,
				EaseQuartic.easeIn, EaseQuartic.easeOut, EaseQuartic.easeInOut, EaseQuartic.easeOutIn,
				EaseQuintic.easeIn, EaseQuintic.easeOut, EaseQuintic.easeInOut, EaseQuintic.easeOutIn,
				EaseSinusoidal.easeIn, EaseSinusoidal.easeOut, EaseSinusoidal.easeInOut, EaseSinusoidal.easeOutIn,
				EaseExponential.easeIn, EaseExponential.easeOut, EaseExponential.easeInOut, EaseExponential.easeOutIn,
				EaseCircular.easeIn, EaseCircular.easeOut, EaseCircular.easeInOut, EaseCircular.easeOutIn,
				EaseBounce.easeIn, EaseBounce.easeOut, EaseBounce.easeInOut, EaseBounce.easeOutIn,
				EaseBack.easeIn, EaseBack.easeOut, EaseBack.easeInOut, EaseBack.easeOutIn,
				EaseElastic.easeIn, EaseElastic.easeOut, EaseElastic.easeInOut,
				EaseElastic.easeOut(0f, 0f),
			};
			foreach (TweenEaseFunc f in all)
			{
				yield return new object[] { f };
			}
		}

		[Theory]
		[MemberData(nameof(Eases))]
		public void eachEaseRunsFromStartToStartPlusDelta(TweenEaseFunc ease)
		{
			// Time 0 of a run 2 long gives the start, 10, and time 2 gives start plus change, 10 +
			// 5 = 15; three decimals of tolerance absorb float error.
			Assert.Equal(10f, ease(0f, 2f, 10f, 5f), 3);
			Assert.Equal(15f, ease(2f, 2f, 10f, 5f), 3);
		}

		[Fact]
		public void backAndElasticOvershootAsTheirFormulasSay()
		{
			// EaseBack.easeIn dips below the start: at t = 0.3, 0.09 * (2.70158 * 0.3 - 1.70158) = -0.0802.
			Assert.Equal(-0.0802f, EaseBack.easeIn(0.3f, 1f, 0f, 1f), 3);
			// EaseBack.easeOut passes the end: at t = 0.7, (-0.3)^2 * (2.70158 * -0.3 + 1.70158) + 1 = 1.0802.
			Assert.Equal(1.0802f, EaseBack.easeOut(0.7f, 1f, 0f, 1f), 3);
			// EaseElastic.easeOut overshoots past the end early on, and punch returns to zero at both ends.
			Assert.True(EaseElastic.easeOut(0.1f, 1f, 0f, 1f) > 1f);
			Assert.Equal(0f, EaseElastic.punch(1f, 1f, 5f, 1f));
		}
	}
}
