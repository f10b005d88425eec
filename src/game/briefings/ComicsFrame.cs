/*
 * Holds one comic panel: a background resource, a caption and a time value. The background and the
 * caption are written only when they are set, and the time is always written. Loading gives an
 * empty caption and 0 time when their keys are missing.
 */
using UnityEngine;
using ni.utils;
using ni.utils.str;
using ni.serialization;

namespace ni.game.briefings {
    public class ComicsFrame : ISerializable {
        public Str myBackgroundRes;
        public string myComicsText;
        public int myTime;

        //---

        public void serialize(JsonSerializer serializer) {
            if (!Str.isNullOrEmpty(myBackgroundRes))
                serializer.add("background", myBackgroundRes);
            //---
            if (myComicsText.isValidString())
                serializer.add("text", myComicsText);
            //---
            serializer.add("time", myTime);
        }
        //---
        public void unSerialize(JsonSerializer serializer) {
            myBackgroundRes = serializer.getStr("background");
            //---
            myComicsText = serializer.getString("text", string.Empty);
            //---
            myTime = serializer.getInt("time", 0);
        }
    }
}
