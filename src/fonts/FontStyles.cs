/*
 * Maps style names to NIFontStyle objects loaded from JSON, and always holds a default style named
 * "System". getFontStyle returns that default for unknown names, so callers never receive null.
 * Names are compared by Str equality.
 */
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;

namespace ni.fonts
{
    public class FontStyles : ISerializable
    {
        private Dictionary<Str, NIFontStyle> myFontStyles = new Dictionary<Str, NIFontStyle>();

        public FontStyles()
        {
            myFontStyles.Add(Str.create("System"), new NIFontStyle());
        }

        public String[] getFontStyleNames()
        {
            // The names come back in the dictionary's enumeration order, which is not sorted.
            Str[] keys = new Str[myFontStyles.Count];
            this.myFontStyles.Keys.CopyTo(keys, 0);

            String[] ret = new String[myFontStyles.Count];
            for (int i = 0; i < keys.Length; i++)
            {
                ret[i] = keys[i].String;
            }

            return ret;
        }

        public NIFontStyle getFontStyle(Str styleName)
        {
            NIFontStyle fontStyle;
            myFontStyles.TryGetValue(styleName, out fontStyle);

            if (fontStyle == null)
            {
                // Finding the default relies on a freshly created Str equal to the stored key, so
                // Str must compare by content.
                return myFontStyles[Str.create("System")];
            }

            return fontStyle;
        }

        public void serialize(JsonSerializer serializer)
        {
        }

        /// <summary>
        /// Loaded styles are added to those already present, replacing any of the same name. A
        /// missing fontStyles array adds nothing.
        /// </summary>
        public void unSerialize(JsonSerializer serializer)
        {
            JsonSerializer.Array fontStyles = serializer.getArray("fontStyles");
            if(fontStyles != null)
            for (int i = 0; i < fontStyles.size(); i++)
            {
                JsonSerializer jsonStyle = fontStyles.getItem(i);
                NIFontStyle fs = new NIFontStyle();
                fs.unSerialize(jsonStyle);
                // A loaded style named "System" replaces the built-in default, and so also changes
                // the fallback for unknown names.
                myFontStyles[fs.myName] = fs;
            }
        }
    }
}
