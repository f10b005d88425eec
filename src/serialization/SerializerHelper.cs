/*
 * Converts key codes, font styles, text anchors, text alignments, colours and number arrays to and
 * from the strings used in serialized data, as matching pairs. The switch-based parsers map
 * unrecognised text to a default (Normal, UpperLeft, Left), and the writers map any unlisted value
 * to that default's name. The array helpers split and join on ','.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ni.utils.str;
using ni.utils.math;
using UnityEngine;

namespace ni.serialization {
    public static class SerializerHelper {
        static private Dictionary<string, int> xp;

        /// <summary>
        /// Null or empty text gives KeyCode.None; any other text must exactly match a KeyCode
        /// member name, or Enum.Parse throws.
        /// </summary>
        public static KeyCode keyCodeFromString(string str) {
            if (string.IsNullOrEmpty(str)) {
                return KeyCode.None;
            } else {
                return (KeyCode)Enum.Parse(typeof(KeyCode), str);
            }
        }

        /// <summary>
        /// Writes the enum name, which keyCodeFromString parses back.
        /// </summary>
        public static string stringFromKeyCode(KeyCode keyCode) {
            return keyCode.ToString();
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including null, becomes Normal.
        /// </summary>
        public static FontStyle fontStyleFromString(string str) {
            switch (str) {
                case "Bold": return FontStyle.Bold;
                case "BoldAndItalic": return FontStyle.BoldAndItalic;
                case "Italic": return FontStyle.Italic;
            }
            return FontStyle.Normal;
        }

        public static string stringFromFontStyle(FontStyle fontStyle) {
            switch (fontStyle) {
                case FontStyle.Bold: return "Bold";
                case FontStyle.BoldAndItalic: return "BoldAndItalic";
                case FontStyle.Italic: return "Italic";
            }
            return "Normal";
        }

        /// <summary>
        /// Any text not listed, including null, falls back to UpperLeft, the same name
        /// stringFromTextAnchor writes for unlisted anchors.
        /// </summary>
        public static TextAnchor textAnchorFromString(string str) {
            switch (str) {
                case "LowerCenter": return TextAnchor.LowerCenter;
                case "LowerLeft": return TextAnchor.LowerLeft;
                case "UpperLeft": return TextAnchor.UpperLeft;
                case "LowerRight": return TextAnchor.LowerRight;
                case "UpperRight": return TextAnchor.UpperRight;
                case "UpperCenter": return TextAnchor.UpperCenter;
                case "MiddleCenter": return TextAnchor.MiddleCenter;
                case "MiddleLeft": return TextAnchor.MiddleLeft;
                case "MiddleRight": return TextAnchor.MiddleRight;
            }
            return TextAnchor.UpperLeft;
        }

        public static string stringFromTextAnchor(TextAnchor textAnchor) {
            switch (textAnchor) {
                case TextAnchor.LowerCenter: return "LowerCenter";
                case TextAnchor.LowerLeft: return "LowerLeft";
                case TextAnchor.UpperLeft: return "UpperLeft";
                case TextAnchor.LowerRight: return "LowerRight";
                case TextAnchor.UpperRight: return "UpperRight";
                case TextAnchor.UpperCenter: return "UpperCenter";
                case TextAnchor.MiddleCenter: return "MiddleCenter";
                case TextAnchor.MiddleLeft: return "MiddleLeft";
                case TextAnchor.MiddleRight: return "MiddleRight";
            }
            return "UpperLeft";
        }

        /// <summary>
        /// Only "Center" and "Right" are recognised; all other text becomes Left.
        /// </summary>
        public static TextAlignment textAlignmentFromString(string str) {
            switch (str) {
                case "Center": return TextAlignment.Center;
                case "Right": return TextAlignment.Right;
            }
            return TextAlignment.Left;
        }

        public static string stringFromTextAlignment(TextAlignment textAlignment) {
            switch (textAlignment) {
                case TextAlignment.Center: return "Center";
                case TextAlignment.Right: return "Right";
            }
            return "Left";
        }

        /// <summary>
        /// Both colour conversions delegate to the StringUtils hex helpers.
        /// </summary>
        public static string stringFromColor(Color color) {
            return ni.utils.str.StringUtils.toHex(color);
        }

        public static Color colorFromString(string hex) {
            return ni.utils.str.StringUtils.fromHex(hex);
        }

        /// <summary>
        /// Splits on ',' without trimming and parses each piece with NIMathUtils, so "1,2,3" gives
        /// [1,2,3]; an empty string still yields one element from the single empty piece.
        /// </summary>
        public static int[] intArrayFromString(string arrayDecription) {
            string[] split = arrayDecription.Split(',');
            int[] intArray = new int[split.Length];
            for (int i = 0; i < split.Length; i++) {
                intArray[i] = NIMathUtils.ParseToInt(split[i]);
            }
            return intArray;
        }

        /// <summary>
        /// Uses the same splitting as intArrayFromString, parsing each piece with
        /// NIMathUtils.ParseToFloat.
        /// </summary>
        public static float[] floatArrayFromString(string arrayDecription) {
            string[] split = arrayDecription.Split(',');
            float[] floatArray = new float[split.Length];
            for (int i = 0; i < split.Length; i++) {
                floatArray[i] = NIMathUtils.ParseToFloat(split[i]);
            }
            return floatArray;
        }

        /// <summary>
        /// The inverse of the array parsers. Values are written with the invariant culture, so
        /// floats use '.' as the decimal separator on every machine.
        /// </summary>
        public static string stringFromArray<TValue>(TValue[] array) {
            string[] str = new string[array.Length];
            for (int i = 0; i < str.Length; i++) {
                // Each element is formatted with the invariant culture, and a null element becomes
                // an empty string; e.g. {1.5f, 2f} gives "1.5,2".
                str[i] = Convert.ToString(array[i], CultureInfo.InvariantCulture);
            }
            return string.Join(",", str);
        }

    }
}
