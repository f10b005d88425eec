/*
 * Applies a set of animation and transform parameter changes to an entity: sequence FPS, scale
 * with flipping, rotation angle and HSLA color. The change is either instant or an eased tween.
 * loadFromJson reads each parameter and records whether it was given, and process applies only the
 * flagged parameters, leaving the rest as they are. With a nonzero duration, the targets and their
 * differences from the entity's current state are captured once, and the tween callback recomputes
 * every flagged value from them on each step. With zero duration, all values are set at once and
 * completion is signalled immediately.
 */
using ni.ee;
using ni.ee.components;
using ni.editors;
using ni.game.logic.features;
using ni.serialization;
using ni.animation.mesh;
using ni.tween;
using ni.tween.ease;
using ni.utils.math;
using UnityEngine;
using ni.events;

namespace ni.game.logic.actions
{
    public class ChangeParametersAction : ActionBase
    {
        #region variables
        /// <summary>
        /// Target values in engine units: the angle in radians, and the color components already
        /// converted from the editor scale by LevelEditorUtils.
        /// </summary>
        private int myFPS;
        private float myScaleX;
        private float myScaleY;
        private float myAngle;
        private float myHue;
        private float mySaturation;
        private float myLightness;
        private float myAlpha;

        /// <summary>
        /// Each flag is set from the bool result of a json getter in loadFromJson. process touches
        /// only parameters whose flag is true, so a missing key leaves that property untouched.
        /// </summary>
        private bool isFPSChanged;
        private bool isScaleXChanged;
        private bool isScaleYChanged;
        private bool isAngleChanged;
        private bool isHueChanged;
        private bool isSaturationChanged;
        private bool isLightnessChanged;
        private bool isAlphaChanged;
        /// <summary>
        /// Tween length as read from json. process divides it by 1000 for the tween, and 0 selects
        /// the instant path.
        /// </summary>
        private int myDuration;

        private static TweenEaseFunc rx = null;
        #endregion variables

        public ChangeParametersAction()
            : base()
        { }

        #region ActionBase implementation
        public override ActionBase createInstance()
        {
            return new ChangeParametersAction();
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            // The getter's bool result becomes the changed flag. scaleX and scaleY fall back to 1,
            // but that default only matters if the flag is set.
            isFPSChanged = json.getInt("fps", out myFPS);
            isScaleXChanged = json.getFloat("scaleX", out myScaleX, 1f);
            isScaleYChanged = json.getFloat("scaleY", out myScaleY, 1f);
            {
                int val = 0;
                isAngleChanged = json.getInt("angle", out val);
                // The angle is stored as integer degrees in json and converted to radians here, so
                // 90 becomes about 1.5708.
                myAngle = val * MathUtils.FLOAT_DEG2RAD;
            }
            {
                int val = 0;
                isHueChanged = json.getInt("hue", out val);
                myHue = LevelEditorUtils.editorHueToUnityHue(val);
            }
            {
                int val = 0;
                isSaturationChanged = json.getInt("saturation", out val);
                mySaturation = LevelEditorUtils.editorSaturationToUnitySaturation(val);
            }
            {
                int val = 0;
                isLightnessChanged = json.getInt("lightness", out val);
                myLightness = LevelEditorUtils.editorLightnessToUnityLightness(val);
            }
            {
                int val = 0;
                // Alpha defaults to 100 on the editor scale before conversion.
                isAlphaChanged = json.getInt("alpha", out val, 100);
                myAlpha = LevelEditorUtils.editorAlphaToUnityAlpha(val);
            }

            myDuration = json.getInt("duration", 0);
        }



        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent macomp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator meshAnimator = macomp.meshAnimator;


            // Read before either branch so that color channels without a change flag are written
            // back with their current values.
            Vector4 oldHSLA = macomp.meshAnimator.getHSLA();

            if (myDuration != 0)
            {
                // Deltas are taken from the entity's state when process runs, not at load time, so
                // the tween starts from wherever the entity is now.
                float oldScaleX = tdc.getScaleX();
                float oldScaleY = tdc.getScaleY();
                float deltaScaleX = myScaleX - oldScaleX;
                float deltaScaleY = myScaleY - oldScaleY;
                float deltaAngle = myAngle - tdc.getAngle();
                int deltaFPS = myFPS - macomp.meshAnimator.getCurrentSequenceFPS();
                float deltaHue = myHue - oldHSLA.x;
                float deltaSaturation = mySaturation - oldHSLA.y;
                float deltaLightness = myLightness - oldHSLA.z;
                float deltaAlpha = myAlpha - oldHSLA.w;
                
                // Each step computes the target minus delta times value: a value of 1 gives the
                // old value and 0 gives the target. For example, an old angle of 0, a target of
                // 1.0 rad and a value of 0.25 give 1.0 - 1.0*0.25 = 0.75.
                ITween tween = new Tween(myDuration / 1000f,
                                         1,
                                         0,
                                         EaseExponential.easeOut,
                                         delegate(object value)
                {
                    {
                        float v = (float)value;
                        if (isFPSChanged)
                        {
                            // Truncation to int happens on the product. With myFPS 30 and an old
                            // FPS of 10 (delta 20), a value of 0.5 gives 30 - 10 = 20.
                            int fps = myFPS - (int)(deltaFPS * v);
                            meshAnimator.setCurrentSequenceFPS(fps);
                        }
                    }
                    // Scale is split into a magnitude for the transform and a sign for the
                    // animator's flip, so a target scaleX of -2 becomes scale 2 with a horizontal
                    // flip. When only one axis is flagged, the other keeps the value captured
                    // before the tween.
                    if (isScaleXChanged && isScaleYChanged)
                    {
                        float sx = myScaleX - deltaScaleX * (float)value;
                        float sy = myScaleY - deltaScaleY * (float)value;
                        tdc.setScale(Mathf.Abs(sx), Mathf.Abs(sy));
                        meshAnimator.setFlipped(sx < 0, sy < 0);
                    }
                    else if (isScaleXChanged)
                    {
                        float sx = myScaleX - deltaScaleX * (float)value;
                        tdc.setScale(Mathf.Abs(sx), oldScaleY);
                        meshAnimator.setFlipped(sx < 0, oldScaleY < 0);
                    }
                    else if (isScaleYChanged)
                    {
                        float sy = myScaleY - deltaScaleY * (float)value;
                        tdc.setScale(oldScaleX, Mathf.Abs(sy));
                        meshAnimator.setFlipped(oldScaleX < 0, sy < 0);
                    }
                    if (isAngleChanged)
                    {
                        float angle = myAngle - deltaAngle * (float)value;
                        tdc.setAngle(angle);
                    }
                    // All four channels are interpolated, but the ternaries keep unflagged
                    // channels at the captured oldHSLA.
                    if (isHueChanged || isSaturationChanged || isLightnessChanged || isAlphaChanged)
                    {
                        float hue = myHue - deltaHue * (float)value;
                        float saturation = mySaturation - deltaSaturation * (float)value;
                        float lightness = myLightness - deltaLightness * (float)value;
                        float alpha = myAlpha - deltaAlpha * (float)value;
                        meshAnimator.setHSLA(new Vector4(isHueChanged ? hue : oldHSLA.x,
                                                        isSaturationChanged ? saturation : oldHSLA.y,
                                                        isLightnessChanged ? lightness : oldHSLA.z,
                                                        isAlphaChanged ? alpha : oldHSLA.w));
                }
            }, true);


                // complete is deferred to tween completion, so actions that wait on this one start
                // only after the change has finished.
                tween.setTweenCompletedDelegate(delegate ()
                {
                    complete();
                });

                // If the animator's base object is destroyed mid-tween, the tween is advanced by
                // int.MaxValue and destroyed, so it stops driving the destroyed object.
                meshAnimator.getBaseObject().addDestroyHandler(delegate ()
                {
                    if (!tween.isCompleted())
                    {
                        tween.update(int.MaxValue);
                        tween.destroy();
                    }
                }, null);
                // Rewound before it is registered with TweenEngine so that it starts from its
                // beginning.
                tween.rewind();
                TweenEngine.addTween(tween);
            }
            else
            {
                // Instant path: the same flag and flip rules as the tween, applied once with the
                // target values.
                if (isFPSChanged)
                {
                    meshAnimator.setCurrentSequenceFPS(myFPS);
                }
                if (isScaleXChanged && isScaleYChanged)
                {
                    tdc.setScale(Mathf.Abs(myScaleX), Mathf.Abs(myScaleY));
                    meshAnimator.setFlipped(myScaleX < 0, myScaleY < 0);
                }
                else if (isScaleXChanged)
                {
                    tdc.setScale(Mathf.Abs(myScaleX), tdc.getScaleY());
                    meshAnimator.setFlipped(myScaleX < 0, tdc.getScaleY() < 0);
                }
                else if (isScaleYChanged)
                {
                    tdc.setScale(tdc.getScaleX(), Mathf.Abs(myScaleY));
                    meshAnimator.setFlipped(tdc.getScaleX() < 0, myScaleY < 0);
                }
                if (isAngleChanged)
                {
                    tdc.setAngle(myAngle);
                }
                if (isHueChanged || isSaturationChanged || isLightnessChanged || isAlphaChanged)
                {
                    meshAnimator.setHSLA(new Vector4(isHueChanged ? myHue : oldHSLA.x,
                                                    isSaturationChanged ? mySaturation : oldHSLA.y,
                                                    isLightnessChanged ? myLightness : oldHSLA.z,
                                                    isAlphaChanged ? myAlpha : oldHSLA.w));
                }


                // On this path, completion is signalled synchronously.
                complete();
            }
        }
        #endregion ActionBase implementation
    }

}
