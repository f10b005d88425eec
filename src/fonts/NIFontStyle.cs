/*
 * One text style: font, size, colours, and outline, glow and underlay settings, read from a JSON
 * object. Defaults give the style name "System", Unity's built-in Arial at size 24 and white
 * colours. unSerialize overwrites every field, filling a missing outline, glow or underlay colour
 * with white. getFontByName loads named fonts from the common resources under "Fonts/" and falls
 * back to built-in Arial.
 */
using ni.resources;
using ni.serialization;
using ni.utils.str;
using UnityEngine;
using ni.utils.uservariables;

namespace ni.fonts
{
    public class NIFontStyle : ISerializable
    {
        public Str myName = Str.create("System");
        /// <summary>
        /// This initializer runs for every new instance and, because the name is "Arial", goes
        /// straight to Unity's built-in font.
        /// </summary>
        public Font myFont = getFontByName(Str.create("Arial"));
        public int mySize = 24;
        public FontStyle myFontStyle;
        public Color myColor = Color.white;
        public Color myOutlineColor = Color.white;
        public float myOutlineWidth;
        public bool myGlowEnable;
        public Color myGlowColor = Color.white;
        public float myGlowOffset;
        public float myGlowInner;
        public float myGlowOuter;
        public float myGlowPower;
        public bool myUnderlayEnable;
        public Color myUnderlayColor = Color.white;
        public float myUnderlayOffsetX;
        public float myUnderlayOffsetY;
        public float myUnderlayDilate;
        public float myUnderlaySoftness;

        public void serialize(JsonSerializer serializer)
        {

        }
        public void unSerialize(JsonSerializer serializer)
        {
            // Name, font, size, style and main colour are read without defaults, unlike the other
            // colours below.
            myName = Str.create(serializer.getString("name"));
            Str fontName = Str.create(serializer.getString("font"));
            myFont = getFontByName(fontName);
            mySize = serializer.getInt("fontSize");
            myFontStyle = SerializerHelper.fontStyleFromString(serializer.getString("fontStyle"));
            myColor = StringUtils.fromHex(serializer.getString("color"));
            myOutlineColor = StringUtils.fromHex(serializer.getString("outlineColor", "#FFFFFF"));
            myOutlineWidth = serializer.getFloat("outlineWidth");
            myGlowEnable = serializer.getBool("glowEnable");
            myGlowColor = StringUtils.fromHex(serializer.getString("glowColor", "#FFFFFF"));
            myGlowOffset = serializer.getFloat("glowOffset");
            myGlowInner = serializer.getFloat("glowInner");
            myGlowOuter = serializer.getFloat("glowOuter");
            myGlowPower = serializer.getFloat("glowPower");
            myUnderlayEnable = serializer.getBool("underlayEnable");
            myUnderlayColor = StringUtils.fromHex(serializer.getString("underlayColor", "#FFFFFF"));
            myUnderlayOffsetX = serializer.getFloat("underlayOffsetX");
            myUnderlayOffsetY = serializer.getFloat("underlayOffsetY");
            myUnderlayDilate = serializer.getFloat("underlayDilate");
            myUnderlaySoftness = serializer.getFloat("underlaySoftness");
        }

        public static Font getFontByName(Str fontName)
        {
            // "Arial" skips the resource manager and maps to the built-in font. Any other name
            // resolves to "Fonts/<name>", so "Title" becomes "Fonts/Title".
            if (fontName.String != "Arial")
            {
                Resource<Font> font = Core.resourceManager.getCommonResource<Font>(Str.create("Fonts/" + fontName.String));
                if (font != null)
                {
                    return font.resObject;
                }
            }

            // Also the fallback when the resource manager returns null for a named font.
            return (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        }
    }
}
