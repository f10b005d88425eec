/*
 * Converts colour components between Unity's 0–1 floats and the editor's integer scales: hue in
 * degrees (0–360), and saturation, lightness and alpha in percent (0–100). Float-to-int
 * conversions round to the nearest integer, so a hue of 0.5 becomes 180 and 0.333 becomes 120;
 * int-to-float conversions divide back.
 */
using UnityEngine;

namespace ni.editors {
    public static class LevelEditorUtils {
        /// <summary>
        /// No clamping is done, so a value above 1 maps past 360, and a round trip through the
        /// editor scale can shift the value by up to half a step.
        /// </summary>
        public static int unityHueToEditorHue(float unityHue) { return Mathf.RoundToInt(unityHue * 360); }
        public static int unitySaturationToEditorSaturation(float unitySaturation) { return Mathf.RoundToInt(unitySaturation * 100); }
        public static int unityLightnessToEditorLightness(float unityLightness) { return Mathf.RoundToInt(unityLightness * 100); }
        public static int unityAlphaToEditorAlpha(float unityAlpha) { return Mathf.RoundToInt(unityAlpha * 100); }

        public static float editorHueToUnityHue(int editorHue) { return editorHue / 360f; }
        public static float editorSaturationToUnitySaturation(int editorSaturation) { return editorSaturation / 100f; }
        public static float editorLightnessToUnityLightness(int editorLightness) { return editorLightness / 100f; }
        public static float editorAlphaToUnityAlpha(int editorAlpha) { return editorAlpha / 100f; }
    }
}
