/*
 * Shows an editable TextMeshPro input field on a screen-space overlay canvas that follows this
 * object's world position. onCreated builds the Canvas, InputField with background Image, masked
 * Viewport and Text hierarchy, sizes them all to myWidth by myHeight, and queues a job that
 * focuses the field. Each update moves the field to the screen point matching the object and sets
 * Core.TEXT_INPUT_MODE while it is focused; ending an edit clears that flag. Loading reads
 * position, size, alpha and alignment first, then may run onCreated, and only then applies font
 * style and text, because both need the field to exist. Font effects go on a per-object copy of
 * the font material.
 */
using System;
using ni.resources;
using ni.input;
using TMPro;
using UnityEngine;
using ni.utils;
using ni.utils.vector3d;
using ni.game.ui.commands;
using ni.fonts;
using ni.io.file;
using ni.algo.data;
using ni.utils.str;
using ni.serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ni.game.based.ui
{
    // NOTE: About size. To set size use rect RectTransform settings

    public class InputFieldObject : DisplayObject
    {
        /// <summary>
        /// Null until onCreated runs; setText, getText, setFontStyle, serialize and every update
        /// read it, so onCreated must come first.
        /// </summary>
        private TMP_InputField myTMPInputField;
        
        private GameObject myTextViewport;
        private TextMeshProUGUI myTextComponent;

        private TMP_FontAsset myFontAsset;
        private Material myOwnMaterial;
        
        private GameObject myCanvas;
        
        public string myText = string.Empty;
        public int myFitToWidth = 0;
        public TextAlignmentOptions myAlignment = TextAlignmentOptions.TopLeft;
        public DropDownList FontStyle = new DropDownList("FontStyleEnum");

        /// <summary>
        /// Local position, restored from JSON and applied when onCreated builds the field.
        /// </summary>
        private float myX;
        private float myY;
        /// <summary>
        /// Alpha of the background Image, applied only at creation; it is saved only when below 1.
        /// </summary>
        private float myBackAlpha = 1f;
        /// <summary>
        /// Defaults of 160 by 30, also used when the JSON lacks size keys.
        /// </summary>
        private float myWidth = 160f;
        private float myHeight = 30f;

        public InputFieldObject () : base()
        { 
        }

        #region Serrialization & creation
        protected override void onCreated()
        {
			// Needed so onUpdateEvent keeps the field placed over this object.
			registerForUpdates();

            // Create canvas
            {
                myCanvas = new GameObject("Canvas");
                myCanvas.transform.parent = transform;
                var _Canvas = myCanvas.AddComponent<UnityEngine.Canvas>();
                // An overlay canvas is laid out in screen space, independent of any camera; its
                // size is used below as the screen-size reference for placement.
                _Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                myCanvas.AddComponent<CanvasScaler>();
                myCanvas.AddComponent<GraphicRaycaster>();

            // Create Text Input Field Object
                var _Field = new GameObject("InputField", typeof(RectTransform));
                _Field.transform.SetParent(myCanvas.transform);
                myTMPInputField = _Field.AddComponent<TMP_InputField>();
                var _Image = _Field.AddComponent<Image>();
                Color color = _Image.color;
                color.a = myBackAlpha;
                // Only alpha changes, so the background keeps the Image's default color.
                _Image.color = color;

            // Create Text Viewport
                myTextViewport = new GameObject("Viewport", typeof(RectTransform));
                myTextViewport.gameObject.transform.SetParent(myTMPInputField.transform);
                // RectMask2D clips the text to the viewport rectangle.
                myTextViewport.AddComponent<RectMask2D>();
                myTMPInputField.textViewport = (RectTransform)myTextViewport.transform;

            // Create Text Component
                var _TextObject = new GameObject("Text");
                _TextObject.transform.SetParent(myTextViewport.transform);
                myTextComponent = _TextObject.AddComponent<TextMeshProUGUI>();
                myTMPInputField.textComponent = myTextComponent;

            // Set sizes
                var c = (RectTransform)myCanvas.transform;
                // Uses myX and myY, which are either loaded from JSON or zero.
                transform.localPosition = new Vector3(myX, myY, 0f);
                // Starting position: window coordinates shifted by half the canvas size, with y
                // negated. Example: a 1920 by 1080 canvas and window position (100, 50) give
                // (1060, 490).
                myTMPInputField.transform.position = new Vector2(getWindowX() + c.sizeDelta.x / 2f, -getWindowY() + c.sizeDelta.y / 2);
                ((RectTransform)myTMPInputField.transform).sizeDelta = new Vector2(myWidth, myHeight);
                ((RectTransform)myTextViewport.transform).sizeDelta = new Vector2(myWidth, myHeight);
                ((RectTransform)myTextComponent.transform).sizeDelta = new Vector2(myWidth, myHeight);
            }

            myTMPInputField.onEndEdit.AddListener(delegate(string evt) 
            {
                // Ending an edit clears the global text-input flag; onUpdateEvent only ever sets
                // it to true.
                Core.TEXT_INPUT_MODE = false;
            });

            // Focus is set later from a queued job, not during creation.
            Core.jobProcessor.queueJob(1000, delegate() 
            {
                if (myTMPInputField != null) // ok, added check for null, cause you can create and destroy field in same frame and it will crash because setting focus when the object's destroyed
                {
                    

                    // Там какой-то висящий баг с фокусом. Пока добиваем его здесь вот этими двумя функциями
                    EventSystem.current.SetSelectedGameObject(myTMPInputField.gameObject, null);
                    // The field is selected through the EventSystem and then sent a synthetic
                    // pointer click.
                    myTMPInputField.OnPointerClick(new PointerEventData(EventSystem.current));
                }
            }, "SetFocus", false);
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            
            var camera_resolution = ((RectTransform)myCanvas.transform);

            // World position of the screen's top-right corner, times 100.
            var _ScreenRes = Core.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) * 100f;
            ((RectTransform)myTMPInputField.transform).position = new Vector2( (transform.position.x * 100f) * (Screen.width / _ScreenRes.x) / 2f + camera_resolution.sizeDelta.x / 2f, (transform.position.y * 100) * (Screen.height / _ScreenRes.y) / 2f + camera_resolution.sizeDelta.y / 2f);

            if (myTMPInputField.isFocused == true)
            {
                Core.TEXT_INPUT_MODE = myTMPInputField.isFocused;
            }
        }

        public override void serialize( JsonSerializer serializer )
        {
            base.serialize(serializer);

            // The text comes from the live field, not from myText.
            serializer.add("text", myTMPInputField.text);
            serializer.add("fontStyle", FontStyle.value);
            serializer.add("alignment", myAlignment.ToString());

            // Position and size are read from the live transforms just before writing, so changes
            // made in the scene are saved and the fields are updated too.
            var _Rect = ((RectTransform)myTMPInputField.transform);
            myX = transform.localPosition.x;
            myY = transform.localPosition.y;
            myWidth = _Rect.sizeDelta.x;
            myHeight = _Rect.sizeDelta.y;

            // Only if not opaque
            if (myBackAlpha < 1f)
                serializer.add("backAlpha", myBackAlpha);
            serializer.add("myX", myX);
            serializer.add("myY", myY);
            serializer.add("myWidth", myWidth);
            serializer.add("myHeight", myHeight);

            // Written only when positive; loading defaults to 0.
            if (myFitToWidth > 0)
                serializer.add("fitToWidth", myFitToWidth);
        }
        
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);
            
            FontStyle.value = serializer.getString("fontStyle", string.Empty);
            // The stored name must match a TextAlignmentOptions member exactly, or Enum.Parse
            // throws.
            myAlignment = (TextAlignmentOptions)Enum.Parse(typeof(TextAlignmentOptions), serializer.getStr("alignment").String);
			myFitToWidth = serializer.getInt("fitToWidth", 0);
            
            // Sizes
            myX = serializer.getFloat("myX", 0);
            myY = serializer.getFloat("myY", 0);
            myBackAlpha = serializer.getFloat("backAlpha", 1);
            myWidth = serializer.getFloat("myWidth", 160);
            myHeight = serializer.getFloat("myHeight", 30);
            
            // Runs after the sizes are read, so the new field is built with them; with
            // callOnCreate false, the field must already exist for the calls below.
            if (callOnCreate)
            {
                onCreated();
            }
            
            setFontStyle(FontStyle.value);
            setText(serializer.getString("text", string.Empty));
        }
        #endregion

        #region Data Getters\Setters
        public void setText(string text)
        {
            myTMPInputField.text = text;
        }
        
        public string getText()
        {
            return myTMPInputField.text;
        }
        
        public TMP_InputField TMPInputField
        { 
            get { return myTMPInputField; } 
            set { myTMPInputField = value; }
        }
        #endregion

        #region FontStyle & Workspace with fonts
        /// <summary>
        /// Name of the last style loaded; used with myFontStyle to skip reloading an unchanged
        /// style.
        /// </summary>
        String myOldFontStyle = string.Empty;
        private NIFontStyle myFontStyle;
        public void setCharacterLimit(int length0)
        {
            // TMP_InputField treats 0 as no limit.
            myTMPInputField.characterLimit = length0;
        }
        
        public bool isCharExistsInFont(Char c)
        {
            // Checks the font currently set on the text component.
            return myTMPInputField.textComponent.font.HasCharacter(c);
        }
        
        public static TMP_FontAsset getFontAssetByName(Str fontName)
        {
            // Looks up "Fonts/FontAssets/<name>" among common resources; a missing resource gives
            // null.
            var _ChesPath = Core.resourceManager.getCommonResource<TMP_FontAsset>(Str.create("Fonts/FontAssets/" + fontName.String));
            
            if (_ChesPath != null)
            {
                return _ChesPath.resObject;
            }

            return null;
        }
        
        private void setFontStyle(string fontStyle)
        {
            FontStyle.value = fontStyle;
            
            // A style is loaded only when its name changes or none is loaded yet. Example: a style
            // whose font is named "Arial" looks up the asset "Arial SDF".
            if (fontStyle != myOldFontStyle || myFontStyle == null)
            {
                myOldFontStyle = fontStyle;
                myFontStyle = Core.fontStyles.getFontStyle(Str.create(fontStyle));
                myFontAsset = getFontAssetByName(Str.create(myFontStyle.myFont.name + " SDF"));
            }

            myTMPInputField.fontAsset = myFontAsset;
            myTMPInputField.textComponent.font = myFontAsset;
            
            myTMPInputField.textComponent.color = myFontStyle.myColor;
            myTMPInputField.pointSize = myFontStyle.mySize;
            
            // Scale is reset to 1, so size comes only from the style's point size.
            transform.localScale = new Vector3(1f, 1f, 1f);

            // Outline is applied only for a positive width; no branch here turns it off.
            if (myFontStyle.myOutlineWidth > 0)
            {
                setOutline(myFontStyle.myOutlineColor, myFontStyle.myOutlineWidth);
            }

            if (myFontStyle.myGlowEnable)
            {
                setGlow(myFontStyle.myGlowColor, myFontStyle.myGlowOffset, myFontStyle.myGlowInner, myFontStyle.myGlowOuter, myFontStyle.myGlowPower);
            }
            else
            {
                // Acts on whichever material the text uses: myOwnMaterial once an effect setter
                // has cloned it, otherwise the font's shared material.
                myTMPInputField.textComponent.fontSharedMaterial.DisableKeyword("GLOW_ON");
            }

            if (myFontStyle.myUnderlayEnable)
            {
                setUnderlay(
                    myFontStyle.myUnderlayColor,
                    myFontStyle.myUnderlayOffsetX,
                    myFontStyle.myUnderlayOffsetY,
                    myFontStyle.myUnderlayDilate,
                    myFontStyle.myUnderlaySoftness
                    );
            }
            else
            {
                myTMPInputField.textComponent.fontSharedMaterial.DisableKeyword("UNDERLAY_ON");
            }


            myTMPInputField.textComponent.alignment = myAlignment;

            myTMPInputField.textComponent.fontStyle = myFontStyle.myFontStyle;

            // Auto-sizing and wrapping are off, so text stays at the style's point size on one
            // line.
            myTMPInputField.textComponent.enableAutoSizing = false;
            myTMPInputField.textComponent.autoSizeTextContainer = false;
            myTMPInputField.textComponent.enableWordWrapping = false;
        }
        
        public void setOutline(Color color, float width)
        {
            // The shared font material is cloned once per field, so effect values set here stay
            // off the font asset's own material; later effect calls reuse the copy.
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            
            myOwnMaterial.SetColor("_OutlineColor", color);
            myOwnMaterial.SetFloat("_OutlineWidth", width);
        }
        
        public void setUnderlay(Color color, float offsetX, float offsetY, float dilate, float softness)
        {
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            
            // Use Underlay
            myOwnMaterial.EnableKeyword("UNDERLAY_ON");
            myOwnMaterial.SetColor("_UnderlayColor", color);
            myOwnMaterial.SetFloat("_UnderlayOffsetX", offsetX);
            myOwnMaterial.SetFloat("_UnderlayOffsetY", offsetY);
            myOwnMaterial.SetFloat("_UnderlayDilate", dilate);
            myOwnMaterial.SetFloat("_UnderlaySoftness", softness);
            
            // Padding is recomputed because the underlay's offset, dilate and softness change how
            // far glyph rendering reaches.
            myTMPInputField.textComponent.UpdateMeshPadding();
        }
        
        public void setGlow(Color color, float offset, float inner, float outer, float power)
        {
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            
            // The glow keyword must be enabled for the glow values below to render; setFontStyle
            // disables it when the style has no glow.
            myOwnMaterial.EnableKeyword("GLOW_ON");
            myOwnMaterial.SetColor("_GlowColor", color);
            myOwnMaterial.SetFloat("_GlowOffset", offset);
            myOwnMaterial.SetFloat("_GlowInner", inner);
            myOwnMaterial.SetFloat("_GlowOuter", outer);
            myOwnMaterial.SetFloat("_GlowPower", power);
            
            myTMPInputField.textComponent.UpdateMeshPadding();
        }
        #endregion
    }
}
