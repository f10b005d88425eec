/*
 * Wraps a TextMeshPro component behind the TextObject interface. A style name resolved through
 * Core.fontStyles selects an SDF font asset and a per-style material, and the style's outline,
 * glow and underlay settings are written into that material. Font assets and materials are cached
 * in static maps, so every instance with the same style shares one material. Text goes through
 * setText, which localizes each line via Core.locale and optionally formats in a value, then
 * through fitToWidth, which assigns it to the mesh and forces rebuilds. Loading applies the style
 * first, then line spacing, then text, and a DarkenEvent listener switches colors to grayscale and
 * back.
 */
using ni.algo.collection;
using ni.algo.data;
using ni.events;
using ni.fonts;
using ni.manuscript.expressions.functions;
using ni.resources;
using ni.serialization;
using ni.utils.color;
using ni.utils.str;
using TMPro;
using UnityEngine;

namespace ni.game.based.text
{
    public class TextObjectTMP : TextObject
    {
        /// <summary>
        /// Keyed by the full resource path, not the bare font name; a null lookup is treated as a
        /// miss and filled on the first successful load.
        /// </summary>
        private static HashMap<Str, TMP_FontAsset> myFontAssets = new HashMap<Str, TMP_FontAsset>();
        
        /// <summary>
        /// Keyed by style name and shared by all instances, so the outline, glow and underlay
        /// writes change every text that uses the same style.
        /// </summary>
        private static HashMap<Str, Material> myMaterials = new HashMap<Str, Material>();
        
        /// <summary>
        /// Set only when the style name changes in setFontStyle; darkenText reads it, so a style
        /// must be applied before any darkening.
        /// </summary>
        private NIFontStyle myFontStyle;
        private TextMeshPro myTextMesh;
        private TMP_FontAsset myFontAsset;

        /// <summary>
        /// Pushed to the mesh in setFontStyle, stored by enum name in serialize, and parsed back
        /// with Enum.Parse on load.
        /// </summary>
        public TextAlignmentOptions myAlignment = TextAlignmentOptions.TopLeft;

        /// <summary>
        /// Written out only when nonzero and reapplied after loading and in onApplyModifications.
        /// </summary>
        [SerializeField] 
        private float myLineSpacing;

        private Material myOwnMaterial;

        /// <summary>
        /// Holds the current style name; getFontStyle and onApplyModifications read it back from
        /// here.
        /// </summary>
        public DropDownList FontStyle = new DropDownList("FontStyleEnum");

        /// <summary>
        /// setFontStyle skips the style lookup and font load while the incoming name equals this
        /// one.
        /// </summary>
        private Str myOldFontStyle = Str.Empty;
        /// <summary>
        /// When false, DarkenEvent is ignored; it is serialized only when false and defaults to
        /// true on load.
        /// </summary>
        private bool myIsDarkable = true;

        public TextObjectTMP()
        {
        }

        /// <summary>
        /// Checks the cache and, on a miss, loads the asset through Core.resourceManager, caching
        /// it only on success. If nothing is found it returns null without caching, so the next
        /// call tries to load again. For example, "Title SDF" is looked up at
        /// "Fonts/FontAssets/Title SDF".
        /// </summary>
        public static TMP_FontAsset getFontAssetByName(Str fontName)
        {
            Str path = Str.create("Fonts/FontAssets/" + fontName.String);
            TMP_FontAsset fontAsset = myFontAssets[path];
            if (fontAsset == null)
            {
                var res = Core.resourceManager.getCommonResource<TMP_FontAsset>(path);
                if (res != null)
                {
                    fontAsset = res.resObject;
                    myFontAssets[path] = fontAsset;
                    return fontAsset;
                }
            }

            return fontAsset;
        }

        /// <summary>
        /// Binds the style's shared material to the mesh. On first use the material is created as a
        /// copy of whatever shared material the mesh holds at that moment. Returns true only when a
        /// new material was created.
        /// </summary>
        private bool createOwnMaterial(Str fontStyle)
        {
            myOwnMaterial = myMaterials[fontStyle];
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(getTextMesh().fontSharedMaterial);

                myMaterials[fontStyle] = myOwnMaterial;
                getTextMesh().fontSharedMaterial = myOwnMaterial;
                return true;
            }

            getTextMesh().fontSharedMaterial = myOwnMaterial;
            return false;
        }

        /// <summary>
        /// Writes into myOwnMaterial, so createOwnMaterial must already have run for this style.
        /// </summary>
        private void setOutline(Color color, float width)
        {
            myOwnMaterial.SetColor("_OutlineColor", color);
            myOwnMaterial.SetFloat("_OutlineWidth", width);
        }
        
        /// <summary>
        /// Enables the glow keyword before setting its parameters, then calls UpdateMeshPadding so
        /// the mesh padding accounts for the effect.
        /// </summary>
        private void setGlow(Color color, float offset, float inner, float outer, float power)
        {
            myOwnMaterial.EnableKeyword("GLOW_ON");
            
            myOwnMaterial.SetColor("_GlowColor", color);
            myOwnMaterial.SetFloat("_GlowOffset", offset);
            myOwnMaterial.SetFloat("_GlowInner", inner);
            myOwnMaterial.SetFloat("_GlowOuter", outer);
            myOwnMaterial.SetFloat("_GlowPower", power);

            getTextMesh().UpdateMeshPadding();
        }
        
        /// <summary>
        /// Follows the same pattern as setGlow; darkenText also calls it with a grayscale color.
        /// </summary>
        private void setUnderlay(Color color, float offsetX, float offsetY, float dilate, float softness)
        {
            myOwnMaterial.EnableKeyword("UNDERLAY_ON");
            
            myOwnMaterial.SetColor("_UnderlayColor", color);
            myOwnMaterial.SetFloat("_UnderlayOffsetX", offsetX);
            myOwnMaterial.SetFloat("_UnderlayOffsetY", offsetY);
            myOwnMaterial.SetFloat("_UnderlayDilate", dilate);
            myOwnMaterial.SetFloat("_UnderlaySoftness", softness);

            getTextMesh().UpdateMeshPadding();
        }

        public override float getTextWidth()
        {
            // Uses the scaled bounds from getBounds.
            Bounds b = getBounds();
            return b.max.x - b.min.x;
        }

        public override float getTextHeight()
        {
            Bounds b = getBounds();
            return b.max.y - b.min.y;
        }

        /// <summary>
        /// Multiplies the mesh's local bounds by localScale, one axis at a time. Position, rotation
        /// and parent scale are not applied. For example, x bounds of -1..2 with scale.x 0.5 become
        /// -0.5..1.
        /// </summary>
        public override Bounds getBounds()
        {
            Bounds b = getTextMesh().bounds;

            float min_x1 = b.min.x*transform.localScale.x;
            float max_x1 = b.max.x*transform.localScale.x;

            float min_y1 = b.min.y*transform.localScale.y;
            float max_y1 = b.max.y*transform.localScale.y;

            float min_z1 = b.min.z*transform.localScale.z;
            float max_z1 = b.max.z*transform.localScale.z;
            
            b.SetMinMax(new Vector3(min_x1, min_y1, min_z1), new Vector3(max_x1, max_y1, max_z1));

            return b;
        }

        protected override void onCreated()
        {
            // The isAlive check keeps a destroyed object from reacting to later events.
            Core.eventRouter.registerListener<DarkenEvent>(evt =>
            {
                if (myIsDarkable && isAlive())
                {
                    darkenText(evt.isDarken);
                }
            }, false);
        }

        /// <summary>
        /// Optional fields are written only when they differ from the fallbacks used on load
        /// (fitToWidth 0, lineSpacing 0, isDarkable true).
        /// </summary>
        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            serializer.add("text", myText);
            serializer.add("fontStyle", getFontStyle().String);
            serializer.add("alignment", myAlignment.ToString());

            if (myFitToWidth > 0)
            {
                serializer.add("fitToWidth", myFitToWidth);
            }

            if (myLineSpacing != 0)
            {
                serializer.add("lineSpacing", myLineSpacing);
            }

            if (!myIsDarkable)
            {
                serializer.add("isDarkable", false);
            } 
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is called with false so that onCreated runs at most once, at the end of
            // this method and only if callOnCreate is true.
            base._unSerializeImpl(serializer, false);
            myText = serializer.getString("text", string.Empty);

            // This width of 1 stays in place unless fitToWidth later sets one from a positive
            // myFitToWidth.
            getTextMesh().rectTransform.SetWidth(1);
            FontStyle.value = serializer.getStr("fontStyle").String;
            // Enum.Parse throws if the stored alignment name is not a TextAlignmentOptions member.
            myAlignment = (TextAlignmentOptions) System.Enum.Parse(typeof(TextAlignmentOptions), 
                serializer.getStr("alignment").String);

            // Stored in hundredths of a unit: fitToWidth divides by 100, so 250 gives a rect width
            // of 2.5.
            myFitToWidth = serializer.getInt("fitToWidth", 0);

            myLineSpacing = serializer.getFloat("lineSpacing", 0);
            myIsDarkable = serializer.getBool("isDarkable", true);
            
            // The order matters. setFontStyle turns word wrapping off and resets the scale, and
            // setText then reaches fitToWidth, which turns wrapping back on when a width is set.
            setFontStyle(Str.create(FontStyle.value));
            setLineSpacing(myLineSpacing);
            setText(myText);
            
            if (callOnCreate)
            {
                onCreated();
            }            
        }

        public float getLineSpacing()
        {
            return getTextMesh().lineSpacing;
        }

        public void setLineSpacing(float lineSpacing)
        {
            getTextMesh().lineSpacing = lineSpacing;
        }

        /// <summary>
        /// Fetches or adds the TextMeshPro component on first use and caches it. setAlpha reads
        /// myTextMesh directly, so it depends on this having been called earlier.
        /// </summary>
        public TextMeshPro getTextMesh()
        {
            if (myTextMesh == null)
            {
                myTextMesh = gameObject.GetOrCreate<TextMeshPro>();
                myTextMesh.enableWordWrapping = true;
                // Starts with a small height; fitToWidth later sets the height from the measured
                // text.
                myTextMesh.rectTransform.SetHeight(0.1f);
            }

            return myTextMesh;
        }

        public override void setAlpha(float value)
        {
            // Replaces only alpha and keeps the RGB values.
            Color color = myTextMesh.color;
            color.a = value;
            myTextMesh.color = color;
        }

        public override string getText()
        {
            return getTextMesh().text;
        }

        /// <summary>
        /// Returns early when both text and value equal the previous call's, which skips
        /// localization and mesh rebuilds. Literal backslash-n sequences become newlines, each line
        /// is localized on its own, and the lines are rejoined. A non-empty value goes through
        /// string.Format, so "{0}" in the localized text receives it, and stray braces make Format
        /// throw.
        /// </summary>
        public override void setText(string text, string value="")
        {
            // prevent slowdown checks
            if (text == myOldText && value == myOldValue)
            {
                return;
            }

            myOldText = text;
            myOldValue = value;
            
            // change string.
            myText = text.Replace("\\n", "\n");
            string[] texts = myText.Split('\n');

            myText = string.Empty;
            for (var index = 0; index < texts.Length; index++)
            {
                var s = texts[index];
                myText += Core.locale.get(s);

                if (index < texts.Length - 1)
                {
                    myText += "\n";
                }
            }

            if (!string.IsNullOrEmpty(value))
            {
                myText = string.Format(myText, value);
            }
            
            // place text, update the mesh etc.
            fitToWidth(myFitToWidth);
        }

        /// <summary>
        /// Skips localization, formatting and the unchanged-input check, and leaves myOldText
        /// untouched. A later setText with the previous text therefore still returns early and
        /// keeps this text.
        /// </summary>
        public override void setTextAsIs(string text)
        {
            myText = text.Replace("\\n", "\n");
            fitToWidth(myFitToWidth);
        }

        /// <summary>
        /// wantedWidth only decides whether the method stops after the first text assignment; the
        /// width actually applied always comes from myFitToWidth.
        /// </summary>
        public override void fitToWidth(float wantedWidth)
        {

            if (myFitToWidth > 0)
            {
                getTextMesh().enableWordWrapping = true;
                getTextMesh().rectTransform.SetWidth(myFitToWidth/100f);
            }

            // Each rebuild is wrapped, so a TextMeshPro exception is reported to Core.errorManager
            // and the log instead of aborting the update.
            try
            {
                getTextMesh().ForceMeshUpdate(true);                    
            }
            catch (System.Exception e)
            {
                Core.errorManager.registerException(e);
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                Debug.LogError(e.GetType());
            }

            // Converts literal backslash-n sequences here for callers that reach this method
            // without going through setText.
            if (wantedWidth <= 0)
            {
                myText = myText.Replace("\\n", "\n");
            }
            
            getTextMesh().text = myText;
            
            try
            {
                getTextMesh().ForceMeshUpdate(true);                    
            }
            catch (System.Exception e)
            {
                Core.errorManager.registerException(e);
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                Debug.LogError(e.GetType());
            }
            
            // Without a wanted width, the method ends after one assignment and rebuild.
            if (wantedWidth <= 0)
            {
                return;
            }

            getTextMesh().text = myText.Replace("\\n", "\n");
            
            if (myFitToWidth > 0)
            {
                myTextMesh.enableWordWrapping = true;
                myTextMesh.rectTransform.SetWidth(myFitToWidth/100f);
                // Sizes the height from the bounds measured by the rebuild just before. getBounds
                // includes localScale, which setFontStyle resets to 1.
                myTextMesh.rectTransform.SetHeight(getBounds().max.y - getBounds().min.y);
            }

            try
            {                
                getTextMesh().ForceMeshUpdate(true);
            }
            catch (System.Exception e)
            {
                Core.errorManager.registerException(e);
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                Debug.LogError(e.GetType());
            }
        }

        public override Str getFontStyle()
        {
            return Str.create(FontStyle.value);
        }

        /// <summary>
        /// The style lookup and font load happen only when the name changes; everything below runs
        /// on every call. Style sizes are divided by 10, so 120 becomes a font size of 12.
        /// </summary>
        public override void setFontStyle(Str fontStyle)
        {
            FontStyle.value = fontStyle.String;
            
            if (fontStyle != myOldFontStyle)
            {
                myOldFontStyle = fontStyle;
                
                myFontStyle = Core.fontStyles.getFontStyle(fontStyle);
                // The asset is found by appending " SDF" to the style font's name.
                myFontAsset = getFontAssetByName(Str.create(myFontStyle.myFont.name + " SDF"));                
            }
            
            getTextMesh().font = myFontAsset;
            setTextColor(myFontStyle.myColor);
            getTextMesh().fontSize = myFontStyle.mySize / 10f;
            transform.localScale = new Vector3(1, 1, 1);

            // This must run before the outline, glow and underlay steps, because they write into
            // myOwnMaterial; the keyword disables below also act on this shared material.
            createOwnMaterial(fontStyle);
            if (myFontStyle.myOutlineWidth > 0)
            {
                setOutline(myFontStyle.myOutlineColor, myFontStyle.myOutlineWidth);                
            }

            if (myFontStyle.myGlowEnable)
            {
                setGlow(myFontStyle.myGlowColor, myFontStyle.myGlowOffset, myFontStyle.myGlowInner, myFontStyle.myGlowOuter, 
                    myFontStyle.myGlowPower);
            }
            else
            {
                getTextMesh().fontSharedMaterial.DisableKeyword("GLOW_ON");
            }
            
            if (myFontStyle.myUnderlayEnable)
            {
                setUnderlay(myFontStyle.myUnderlayColor, myFontStyle.myUnderlayOffsetX, myFontStyle.myUnderlayOffsetY, 
                    myFontStyle.myUnderlayDilate, myFontStyle.myUnderlaySoftness);
            }
            else
            {
                getTextMesh().fontSharedMaterial.DisableKeyword("UNDERLAY_ON");
            }
            
            getTextMesh().fontSharedMaterial.DisableKeyword("BEVEL_ON");
            
            getTextMesh().alignment = myAlignment;
            getTextMesh().fontStyle = myFontStyle.myFontStyle;
            getTextMesh().enableAutoSizing = false;
            getTextMesh().autoSizeTextContainer = false;  
            // Wrapping is switched off here and turned back on by fitToWidth when a width is set,
            // so the style has to be applied before the text.
            getTextMesh().enableWordWrapping = false;

            // Only objects still carrying the default name "GameObject" get a label built from the
            // current myText.
            if (gameObject.name == Str.create("GameObject").String)
            {
                gameObject.name = Str.create("TEXT: " + myText).String;
            }
        }

        public override void setTextColor(Color color)
        {
            getTextMesh().color = color;
        }

        public override Color getTextColor()
        {
            return getTextMesh().color;
        }

        /// <summary>
        /// Reapplies style, spacing and text in the same order as loading. The final fitToWidth
        /// rebuild runs even when setText returns early for unchanged text.
        /// </summary>
        protected override void onApplyModifications()
        {
            setFontStyle(Str.create(FontStyle.value));
            setLineSpacing(myLineSpacing);
            setText(myText);
            fitToWidth(myFitToWidth);
        }

        /// <summary>
        /// Darkening grays the mesh's current color. Undarkening restores the style color, which
        /// discards any color or alpha set through setTextColor or setAlpha. Underlay changes land
        /// on the shared style material, so they reach every text with this style.
        /// </summary>
        public void darkenText(bool isDarken)
        {
            if (isDarken)
            {
                setTextColor(getTextColor().getGrayscaleColor());

                if (myFontStyle.myUnderlayEnable)
                {
                    setUnderlay(myFontStyle.myUnderlayColor.getGrayscaleColor(), myFontStyle.myUnderlayOffsetX, myFontStyle.myUnderlayOffsetY,
                        myFontStyle.myUnderlayDilate, myFontStyle.myUnderlaySoftness);
                }
            }
            else
            {
                setTextColor(myFontStyle.myColor);
                if (myFontStyle.myUnderlayEnable)
                {
                    setUnderlay(myFontStyle.myUnderlayColor, myFontStyle.myUnderlayOffsetX, myFontStyle.myUnderlayOffsetY,
                        myFontStyle.myUnderlayDilate, myFontStyle.myUnderlaySoftness);
                }
            }
        }
    }
}
