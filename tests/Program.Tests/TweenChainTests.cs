/*
 * Drives TweenChain with update steps and records every value its tweens pass to the setter,
 * checking how leftover time carries from one tween to the next.
 */
using System.Collections.Generic;
using ni.tween;
using Xunit;

namespace Program.Tests
{
	public class TweenChainTests
	{
		[Fact]
		public void chainPlaysItsTweensInTurnAndCarriesLeftoverTime()
		{
			List<float> values = new List<float>();
			int completed = 0;
			TweenSetter setter = value => values.Add((float)value);
			TweenChain chain = new TweenChain(new ITween[] { new Tween(1f, 0f, 2f, null, setter), new Tween(1f, 2f, 4f, null, setter) });
			chain.setTweenCompletedDelegate(() => completed++);

			chain.update(0.5f);
			chain.update(1f);
			// 0.5 s into the first 1 s tween gives 1. The next 1 s update ends that tween at 2,
			// and its leftover 0.5 s moves the second tween from 2 to 3.
			Assert.Equal(new[] { 1f, 2f, 3f }, values);
			Assert.False(chain.isCompleted());

			chain.update(1f);
			Assert.Equal(4f, values[values.Count - 1]);
			Assert.True(chain.isCompleted());
			Assert.Equal(1, completed);
			// The last update used 0.5 s of its 1 s to finish the second tween, and the unused 0.5
			// s is reported here.
			Assert.Equal(0.5f, chain.remainingTime(), 4);
		}

		[Fact]
		public void chainedSegmentPlaysOnceFromTheLastFinish()
		{
			List<float> values = new List<float>();
			// chain(1f, 4f) appends a 1 s segment to 4 that starts from the first tween's end
			// value, 2. The 1.5 s update finishes the first tween at 2 and carries 0.5 s into the
			// segment, giving 3.
			TweenChain chain = new TweenChain(new Tween(1f, 0f, 2f, null, value => values.Add((float)value))).chain(1f, 4f);
			chain.update(1.5f);
			chain.update(1f);
			Assert.Equal(new[] { 2f, 3f, 4f }, values);
			Assert.True(chain.isCompleted());
		}
	}
}
