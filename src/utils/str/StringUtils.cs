using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ni.utils.str
{
	public static class StringUtils
	{
		/// <summary>
		/// False for null and for the empty string.
		/// </summary>
		public static bool isValidString(this string text)
		{
			return !string.IsNullOrEmpty(text);
		}

		/// <summary>
		/// Localization keys are written between percent signs, e.g. "%CREDITS_1%".
		/// </summary>
		public static bool isValidLocalizationKey(string key)
		{
			return key != null && key.Length > 2 && key[0] == '%' && key[key.Length - 1] == '%';
		}

		/// <summary>
		/// The index of the first upper-case letter at or after start, or -1 when there is none.
		/// </summary>
		public static int indexOfCapitalLetter(string text, int start)
		{
			for (int i = start; i < text.Length; i++)
			{
				if (char.IsUpper(text[i]))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The parts that begin with a capital letter, without the lower-case head:
		/// "heroUpLeft" gives ["Up", "Left"], and "hero" gives none.
		/// </summary>
		public static string[] splitByCapitals(string text)
		{
			List<string> parts = new List<string>();
			int start = indexOfCapitalLetter(text, 0);
			while (start != -1)
			{
				int next = indexOfCapitalLetter(text, start + 1);
				parts.Add(next == -1 ? text.Substring(start) : text.Substring(start, next - start));
				start = next;
			}
			return parts.ToArray();
		}

		/// <summary>
		/// 7 with 3 digits gives "007".
		/// </summary>
		public static string intToStrWithLeadingZeros(int value, int digits)
		{
			return value.ToString().PadLeft(digits, '0');
		}

		/// <summary>
		/// Minutes and seconds, "mm:ss"; 83000 gives "01:23".
		/// </summary>
		public static string millisecondsToTimeString(int milliseconds)
		{
			int seconds = milliseconds / 1000;
			return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		}

		/// <summary>
		/// "#RRGGBBAA", which fromHex reads back.
		/// </summary>
		public static string toHex(Color color)
		{
			Color32 c = color;
			return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
		}

		/// <summary>
		/// Reads "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out); anything else, null included,
		/// gives white.
		/// </summary>
		public static Color fromHex(string hex)
		{
			if (hex == null)
			{
				return Color.white;
			}
			hex = hex.TrimStart('#');
			uint value;
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			{
				return Color.white;
			}
			if (hex.Length == 6)
			{
				value = (value << 8) | 0xFF;
			}
			return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
		}
	}
}
