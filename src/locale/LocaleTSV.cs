/*
 * Loads a tab-separated localization table whose first row holds a key column and then one column
 * per locale name, and whose later rows hold a key and its translations. The table is parsed once
 * on the first initialize, which then selects a locale by name and fires LocaleChangedEvent. get
 * looks up a lowercased key in the selected locale and falls back to the key text itself;
 * exportToTSV writes the selected locale back out.
 */
using System.Collections.Generic;
using System.Text;
using ni.io.file;
using ni.resources;
using ni.utils.str;
using UnityEngine;

namespace ni.locale
{
	public class LocaleTSV : ILocale
	{
		/// <summary>
		/// Header name to LocaleRes, used by initialize to resolve a locale id.
		/// </summary>
		private Dictionary<Str, LocaleRes> myLocalesMap = new Dictionary<Str, LocaleRes>();
		/// <summary>
		/// Per locale, lowercased key to translated text.
		/// </summary>
		private Dictionary<LocaleRes, Dictionary<Str, string>> myLocales = new Dictionary<LocaleRes, Dictionary<Str, string>>();
		
		private LocaleRes myLocaleId;
		private bool myInitialized;
		/// <summary>
		/// Set by setLocale; get(Str) reads it, so initialize must have selected a locale before
		/// lookups.
		/// </summary>
		private Dictionary<Str,string> myCurrentLoc;

		public LocaleTSV()
		{
			log.i("blue","core", "LocaleTSV is up");
		}

		public void initialize(Str localeId)
		{
			if (!myInitialized)
			{
				readData();
				myInitialized = true;
			}
			// The Dictionary indexer throws KeyNotFoundException when localeId was not a header in
			// the table.
			setLocale(myLocalesMap[localeId]);
		}

		public LocaleRes getLocale()
		{
			return myLocaleId;
		}
		
		/// <summary>
		/// Strings that are no %KEY% or were never made into a Str are returned as they are, without
		/// a lookup.
		/// </summary>
		public string get(string key)
		{
			string lowerKey = key.ToLower();
			Str str = Str.get(lowerKey);
			if (str != null && StringUtils.isValidLocalizationKey(lowerKey))
			{
				return get(str);
			}
			return key;
		}
		
		public string get(Str key)
		{
			// readData stores keys lowercased, so the lookup is lowercased too; a key missing from
			// the current locale returns the key text as given.
			Str lower = key.toLower();
			if (!StringUtils.isValidLocalizationKey(lower.String))
			{
				return key.String;
			}
			string value;
			myCurrentLoc.TryGetValue(lower, out value);
			if (value == null)
			{
				return key.String;
			}
			return value;
		}
		

		protected void readData()
		{
			string objectData = null;
			TextFile file = new TextFile("Assets/Resources/Common/Config/Localization.txt");
			if (file.exists())
			{
				// A file on disk takes precedence over the Resources asset; "\r" is removed so
				// CRLF files split into the same lines as LF ones.
				objectData = file.read(Encoding.UTF8).Replace("\r", string.Empty);
			}
			else
			{
				TextAsset textAsset = (TextAsset)Resources.Load("Common/Config/Localization");
				objectData = textAsset.text.Replace("\r", string.Empty);
			}
			string[] ids = objectData.Split('\n');
			string[] headers = ids[0].Split('\t');
			List<Dictionary<Str, string>> dicts = new List<Dictionary<Str, string>>();
			List<int> columns = new List<int>();
			// Column 0 holds the keys and is skipped; blank or repeated header names are skipped,
			// and columns keeps each kept locale's column index so dicts[j] pairs with columns[j].
			// Headers "LocalizationId\tru\t\ten" give ru at column 1 and en at column 3.
			for (int i = 1; i < headers.Length; i++)
			{
				Str englishName = Str.create(headers[i]);
				LocaleRes localeRes = new LocaleRes(englishName);
				if (StringUtils.isValidString(englishName.String) && !myLocales.ContainsKey(localeRes))
				{
					Dictionary<Str, string> loc = new Dictionary<Str, string>();
					myLocales.Add(localeRes, loc);
					dicts.Add(loc);
					columns.Add(i);
					myLocalesMap.Add(englishName, localeRes);
				}
			}
			// For each locale, the first row with a given key wins, and a row too short to reach a
			// locale's column leaves that locale without the key.
			for (int i = 1; i < ids.Length; i++)
			{
				string[] data = ids[i].Split('\t');
				for (int j = 0; j < dicts.Count; j++)
				{
					Str key = Str.create(data[0]).toLower();
					if (data.Length > columns[j] && !dicts[j].ContainsKey(key))
					{
						dicts[j].Add(key, data[columns[j]]);
					}
				}
			}
		}
    
		protected void setLocale(LocaleRes localeId)
		{
			
			if (myLocales.ContainsKey(localeId))
			{
				myLocaleId = localeId;
				myCurrentLoc = myLocales[localeId];
				log.i("blue","core","LocaleChangedEvent ("+localeId+") fire");
				LocaleChangedEvent.fire();
			}
			else
			{
				// An unknown id only logs an error; the previous locale stays and no event is
				// fired.
				Debug.LogError("LocaleId \"" + localeId + "\" not found.");
			}
		} 
		
		public void exportToTSV()
		{
			Dictionary<Str,string> loc =myLocales[myLocaleId];
			string path = "Assets/exportLocale.txt";
			TextFile textFile = new TextFile(path);

			StringBuilder sb = new StringBuilder();
			// The header line is fixed text and does not change with the selected locale.
			sb.Append("LocalizationId\tru\n");
			foreach (var item in loc)
			{
				sb.Append(item.Key);
				sb.Append("\t");
				sb.Append(item.Value);
				sb.Append("\n");
			}
			textFile.write(sb.ToString());
		}
	}
}
