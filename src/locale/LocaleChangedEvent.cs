/*
 * Event carrying a LocaleRes; fire builds it from Core.locale's current locale and sends it
 * through Core.eventRouter to callbacks registered with listen.
 */
using ni.events;
using ni.resources;

namespace ni.locale
{
	public class LocaleChangedEvent : AbstractEvent
	{
		public readonly LocaleRes locale;

		public LocaleChangedEvent(LocaleRes value)
		{
			locale = value;
		}
		
		public static void listen(EventCallback<LocaleChangedEvent> callback)
		{
			Core.eventRouter.registerListener(callback);
		}
        
		public static void fire()
		{
			Core.eventRouter.fireEvent(new LocaleChangedEvent(Core.locale.getLocale()));
		}
	}
}
