/*
 * Abstract base for text display objects. It declares the text, color, sizing and font-style
 * operations that subclasses must provide, and adds nothing of its own to serialization. Its
 * _unSerializeImpl drops the callOnCreate flag, so a subclass that needs onCreated after loading
 * must call it itself.
 */
using UnityEngine;
using ni.utils.str;
using ni.fonts;
using ni.input;
using ni.io.file;
using TMPro;
using ni.utils;
using ni.utils.vector3d;
using ni.serialization;

namespace ni.game.based.text
{
    public abstract class TextObject : DisplayObject
    {
        /// <summary>
        /// 0 is the default and is kept unless a subclass or caller sets it.
        /// </summary>
        public int myFitToWidth = 0;
        
        protected TextObject():base()
        { 
        }
        
        protected abstract override void onCreated();

        public string myText = string.Empty;
        public string myOldText = string.Empty;
        public string myOldValue = string.Empty;

        public abstract void setTextColor(Color color);
        public abstract Color getTextColor();
        public abstract void fitToWidth(float wantedWidth);
        public abstract void setText(string text, string value = null);
        public abstract void setTextAsIs(string text);
        public abstract Bounds getBounds();
        public abstract string getText();
        public abstract float getTextWidth();
        public abstract float getTextHeight();
        public abstract void setFontStyle(Str fontStyle);
        public abstract Str getFontStyle();

        public override void serialize( JsonSerializer serializer )
        {
            base.serialize(serializer);
        }
        
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is always called with false, and nothing here calls onCreated, whatever
            // callOnCreate says.
            base._unSerializeImpl(serializer, false);
        }
    }
}
