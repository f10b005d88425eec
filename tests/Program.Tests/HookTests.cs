/*
 * Checks Hook's keyed handlers: taking one back by key returns the latest handler under that key
 * and removes it, an absent key gives null, and the other handlers still run.
 */
using System.Collections.Generic;
using ni.events;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	public class HookTests
	{
		[Fact]
		public void keyedHandlerIsTakenBackOutAndNoLongerRuns()
		{
			List<string> ran = new List<string>();
			Hook hook = new Hook();
			Str key = Str.create("hookKey");
			hook.addHandler(() => ran.Add("first"), key);
			hook.addHandler(() => ran.Add("plain"));
			HookHandler second = () => ran.Add("second");
			// A second handler under the same key replaces the first in the key map.
			hook.addHandler(second, key);

			Assert.Same(second, hook.getHandlerAndRemove(key));
			Assert.Null(hook.getHandlerAndRemove(key));
			Assert.Null(hook.getHandlerAndRemove(Str.create("neverAdded")));

			hook.processHandlers();
			// "first" still runs, because being replaced in the key map kept it among the
			// handlers, and handlers run in the order they were added.
			Assert.Equal(new[] { "first", "plain" }, ran);
		}
	}
}
