/*
 * Steps the clock by hand between manual ticks of the job processors: a gameplay job's delay
 * ignores paused time, and a repeated job stops at its count.
 */
using ni;
using ni.time;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class JobProcessorTests
	{
		private static void advance(float seconds)
		{
			// Sets the clock directly to the current time plus the step, instead of waiting.
			TimeManager._system_setTime(TimeManager.realtimeSinceStartup + seconds);
		}

		[Fact]
		public void gameplayJobWaitsWhileTheGameIsPaused()
		{
			int runs = 0;
			Core.gameplayProcessor.queueJob(100, () => runs++, "pausedJob");
			TimeManager.setPause(true);
			advance(1f);
			Core.gameplayProcessor._tick();
			Assert.Equal(0, runs);

			TimeManager.setPause(false);
			advance(0.05f);
			Core.gameplayProcessor._tick();
			Assert.Equal(0, runs);
			advance(0.06f);
			Core.gameplayProcessor._tick();
			Assert.Equal(1, runs);
		}

		[Fact]
		public void repeatedJobRunsTheCountAsked()
		{
			int runs = 0;
			Core.jobProcessor.queueJob(100, () => runs++, "repeatedJob", true, 3);
			for (int i = 0; i < 10; i++)
			{
				advance(0.15f);
				Core.jobProcessor._tick();
			}
			// Ten ticks of 0.15 s cover 1.5 s, room for more runs, yet only 3 happen.
			Assert.Equal(3, runs);
		}
	}
}
