/*
 * Shared Str ids for the "ru" and "en" locales.
 */
using ni.utils.str;

namespace ni.locale
{
	public static class Locale
	{
		public static Str ru = Str.create("ru");
		public static Str en = Str.create("en");
	}
    
}
