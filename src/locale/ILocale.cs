using ni.resources;
using ni.utils.str;

namespace ni.locale
{
	/// <summary>
	/// The texts of the current language, by key.
	/// </summary>
	public interface ILocale
	{
		/// <summary>Loads the texts and makes localeId the current language.</summary>
		void initialize(Str localeId);

		LocaleRes getLocale();

		/// <summary>The text of key in the current language, or key itself when there is none.</summary>
		string get(string key);

		string get(Str key);
	}
}
