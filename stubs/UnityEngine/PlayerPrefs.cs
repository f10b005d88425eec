// Stand-in for the Unity engine's PlayerPrefs: kept in Application.persistentDataPath/PlayerPrefs.txt, one
// "key<TAB>type<TAB>value" a line (tabs, newlines and backslashes escaped), written at every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, KeyValuePair<char, string>> ourValues;

		private static string file
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, KeyValuePair<char, string>> values
		{
			get
			{
				if (ourValues == null)
				{
					ourValues = new Dictionary<string, KeyValuePair<char, string>>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3 && parts[1].Length == 1)
							{
								ourValues[unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], unescape(parts[2]));
							}
						}
					}
				}
				return ourValues;
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == 'i' ? int.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == 'f' ? float.Parse(v.Value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == 's' ? v.Value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			set(key, 's', value ?? "");
		}

		public static void DeleteKey(string key)
		{
			if (values.Remove(key))
			{
				Save();
			}
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> entry in values)
			{
				text.Append(escape(entry.Key)).Append('\t').Append(entry.Value.Key).Append('\t').Append(escape(entry.Value.Value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, text.ToString(), Encoding.UTF8);
		}

		private static void set(string key, char type, string value)
		{
			values[key] = new KeyValuePair<char, string>(type, value);
			Save();
		}

		private static string escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char next = s[++i];
					result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
				{
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}
	}
}
