using ni.utils.str;

namespace ni.resources
{
	/// <summary>
	/// A language, named as in the locale table's header ("en", "ru") and as its resource folder.
	/// Two LocaleRes of the same name are equal.
	/// </summary>
	public class LocaleRes
	{
		private readonly Str myLocale;

		public LocaleRes(Str locale)
		{
			myLocale = locale;
		}

		public Str Locale
		{
			get { return myLocale; }
		}

		public override bool Equals(object obj)
		{
			LocaleRes other = obj as LocaleRes;
			return other != null && Equals(other.myLocale, myLocale);
		}

		public override int GetHashCode()
		{
			return myLocale == null ? 0 : myLocale.GetHashCode();
		}

		public override string ToString()
		{
			return myLocale;
		}
	}
}
