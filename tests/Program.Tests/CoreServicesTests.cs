/*
 * Checks two static services: LocaleTSV lookups, where a key matches in either case and an unknown
 * key or plain text comes back unchanged, and the shared event router, where unlisten stops one
 * listener while the other keeps receiving.
 */
using System.Collections.Generic;
using ni;
using ni.events;
using ni.locale;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	public class CoreServicesTests
	{
		/// <summary>
		/// An event type of the test's own, so only the listeners registered here hear it.
		/// </summary>
		private class PingEvent : AbstractEvent
		{
		}

		[Fact]
		public void localeGivesTheTextOfTheSetLocaleAndTheKeyWhenAbsent()
		{
			ILocale locale = new LocaleTSV();
			locale.initialize(Str.create("ru"));
			Assert.Equal("Да", locale.get("%YES_BTN%"));
			locale.initialize(Str.create("en"));
			Assert.Equal("Yes", locale.get(Str.create("%yes_btn%")));
			Assert.Equal("%NO_SUCH_KEY%", locale.get(Str.create("%NO_SUCH_KEY%")));
			Assert.Equal("plain text", locale.get("plain text"));
		}

		[Fact]
		public void eventRouterDeliversToListenersAndNotAfterUnlisten()
		{
			List<string> heard = new List<string>();
			IListenerHolder first = Core.eventRouter.registerListener<PingEvent>(evt => heard.Add("first"));
			Core.eventRouter.registerListener<PingEvent>(evt => heard.Add("second"));
			Core.eventRouter.fireEvent(new PingEvent());
			first.unlisten();
			Core.eventRouter.fireEvent(new PingEvent());
			// Listeners run newest first.
			Assert.Equal(new[] { "second", "first", "second" }, heard);
		}
	}
}
