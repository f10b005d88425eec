/*
 * Spawns a new entity of a configured role next to the acting entity and sets up its transform and
 * mesh animation. loadFromJson reads the role, target dot, sequence, transform and HSLA settings.
 * process creates the entity through createNewEntity and copies the listed dots from the source.
 * It then places the entity at a dot of the source, names and binds it, announces it with an
 * EntityAddedEvent, and records it on blackboards before completing.
 */
using System;
using ni.ee;
using ni.ee.components;
using ni.editors;
using ni.game.logic.descriptors;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.actions
{

    public class CreateObjectAction : ActionBase
    {

        #region variables

        private Str myRole;
        private Str myDot;
        private bool myVisible = true;
        private float myScaleX = 1f;
        private float myScaleY = 1f;
        private float myAngle;
        private Str mySequence;
        private int myFPS;
        private bool myUseHSLAMultiple;
        private bool myIgnoreCreatedPivot;
        private float myHue;
        private float mySaturation;
        private float myLightness;
        private float myAlpha;
        private float myZOffset;
        /// <summary>
        /// Names of dots copied from the acting entity to the new one; null when copyDots is absent
        /// or empty.
        /// </summary>
        private Str[] myDotsForCopy;

        #endregion variables

        public CreateObjectAction()
            : base()
        { }

        #region ActionBase implementation
        public override ActionBase createInstance()
        {
            return new CreateObjectAction();
        }

        public Str getDot()
        {
            return myDot;
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myRole = json.getStr("role", Str.Empty);
            myDot = json.getStr("dot", Str.Empty);
            mySequence = json.getStr("sequence", Str.Empty);
            // -1 means the sequence's FPS is left unchanged.
            myFPS = json.getInt("fps", -1);
            // Stored as a negation, since the json flag is 'invisible'.
            myVisible = !json.getBool("invisible");
            myScaleX = json.getFloat("scaleX", 1f);
            myScaleY = json.getFloat("scaleY", 1f);
            myAngle = json.getFloat("angle", 0f);
            myZOffset = json.getFloat("zOffset", 0f);

            Str copyDotsStr = json.getStr("copyDots");
            if (!Str.isNullOrEmpty(copyDotsStr))
                myDotsForCopy = copyDotsStr.split(';');

            myUseHSLAMultiple = json.getBool("useHSLAMultiple", false);
            myIgnoreCreatedPivot = json.getBool("ignoreCreatedPivot", false);
            // Editor-scale color values converted to the engine scale; alpha defaults to 100 on
            // the editor scale.
            myHue = LevelEditorUtils.editorHueToUnityHue(json.getInt("hue", 0));
            mySaturation = LevelEditorUtils.editorSaturationToUnitySaturation(json.getInt("saturation", 0));
            myLightness = LevelEditorUtils.editorLightnessToUnityLightness(json.getInt("lightness", 0));
            myAlpha = LevelEditorUtils.editorAlphaToUnityAlpha(json.getInt("alpha", 100));
        }

        override public void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            // bindResult ends up true, so the entity is created with bind false and bound later,
            // after it has been given myObjName.
            bool bindResult = !Str.isNullOrEmpty(myObjName);
            bindResult = true;
            Entity eNew = createNewEntity(!bindResult);

            log.info("Process CreateObjectAction: feature.name = " + feature.getName().String + ", role = " + myRole.String);


            // Dots are copied onto the new entity before it is placed.
            if (myDotsForCopy != null)
            {
                for (int n = 0; n < myDotsForCopy.Length; ++n)
                {
                    DotsComponent.copyDot(entity, eNew, myDotsForCopy[n]);
                }
            }

            UnitsManager.placeEntityAtDot(eNew, myDot, entity, myIgnoreCreatedPivot);

            // Если была задана переменная, то привяжем её к ней созданный объект
            if (bindResult)
            {
                NameComponent nameComponent = eNew.getComponent<NameComponent>(NameComponent.index);
                nameComponent.setName(eNew, myObjName);
                Core.gameObjectDescriptorManager.bindEntity(eNew);
            }

            // Сообщить, что добавлена новая сущность
            Core.eventRouter.fireEvent(new EntityAddedEvent(eNew));

            addBlackboardValue(entity, eNew, myNewBlackboard, true);
            addBlackboardValue(entity, eNew, myBlackboard, false);

            complete();
        }

        /// <summary>
        /// Creates the entity for myRole and applies the angle, scale, flip, visibility, sequence,
        /// HSLA and z offset. The bind flag is passed straight to createAndBindEntity.
        /// </summary>
        public Entity createNewEntity(bool bind)
        {
            Entity e = Core.gameObjectDescriptorManager.createAndBindEntity(myRole, bind);

            TransformDataComponent tdc = e.getComponent<TransformDataComponent>(TransformDataComponent.index);
            // The angle is read as degrees and converted to radians here.
            tdc.setAngle(myAngle * MathUtils.FLOAT_DEG2RAD);
            // As in ChangeParametersAction, the magnitude goes to the transform and the sign
            // becomes the animator's flip, so a scaleX of -1 gives scale 1 flipped horizontally.
            tdc.setScale(Mathf.Abs(myScaleX), Mathf.Abs(myScaleY));



            MeshAnimatorComponent macomp = e.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = macomp.meshAnimator;

            meshAnimator.setUseHSLAMultiple(myUseHSLAMultiple, true);

            meshAnimator.setFlipped(myScaleX < 0, myScaleY < 0);

            // Invisibility deactivates the animator's base object rather than removing the entity.
            if (!myVisible)
            {
                meshAnimator.getBaseObject().setActive(false);
            }

            if (!Str.isNullOrEmpty(mySequence))
            {
                meshAnimator.setSequence(mySequence, true);
                // The FPS override applies to the chosen sequence only, and only when a sequence
                // was given.
                if (myFPS != -1)
                {
                    meshAnimator.setSequenceFPS(mySequence, myFPS);
                }
            }

            // HSLA is always set, so the role's own color is replaced by the loaded values, which
            // default to editor values 0, 0, 0, 100.
            meshAnimator.setHSLA(new Vector4(myHue, mySaturation, myLightness, myAlpha));

            // zOffset is added to the z the role assigned, not set as an absolute value.
            tdc.z = tdc.z + myZOffset;

            return e;
        }
        #endregion ActionBase implementation
    }


}
