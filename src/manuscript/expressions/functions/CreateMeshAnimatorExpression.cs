/*
 * Creates an entity with MeshAnimatorSerializer from myName and configures it from script
 * parameters. unSerialize reads the name, sequence, object name, camera, position, scale, angle,
 * color, tint, tiling and bind settings, and converts editor units such as degrees and editor
 * color values into runtime units. serialize converts them back and leaves out values equal to
 * their read defaults. execute builds the entity, then applies the name, camera, sequence, color,
 * transform and optional tiling, and optionally binds it to the game object descriptor manager,
 * all in one call.
 */
using UnityEngine;

using ni.utils.str;
using ni.game.tutorial;
using ni.ee;
using System;
using ni.game.based;
using ni.serialization;
using ni.animation.mesh;
using ni.ee.components;
using ni.algo.misc;
using ni.editors;
using ni.utils;
using ni.graphics;
using ni.algo.collection;

namespace ni.manuscript.expressions.functions
{
    public class CreateMeshAnimatorExpression : BaseFunctionExpression
    {
        public CreateMeshAnimatorExpression() : base(str_createMeshAnimator) { }

        public override IManuscriptExpression create()
        {
            return new CreateMeshAnimatorExpression();
        }

        private Str myName;
        private Str mySequence;
        private Str myObjName;
        /// <summary>
        /// Camera index; 6 is the read default and is not written back.
        /// </summary>
        private int myCamera;
        private float myX;
        private float myY;
        private float myZ;
        private float myScaleX;
        private float myScaleY;
        /// <summary>
        /// Held in radians, stored in degrees.
        /// </summary>
        private float myAngle;
        /// <summary>
        /// When true, execute binds the entity through Core.gameObjectDescriptorManager.
        /// </summary>
        private bool myBind;

        /// <summary>
        /// Hue, saturation, lightness and alpha in runtime units, converted from editor values on
        /// read.
        /// </summary>
        private Vector4 myHSLA;
        private bool myUseAsTint;

        /// <summary>
        /// The tiling pixel sizes and scales below take effect only when this flag is set.
        /// </summary>
        private bool myUseTiling;
        private int myTilingWidthPixels;
        private int myTilingHeightPixels;
        private float myTilingScaleX;
        private float myTilingScaleY;


        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            // The name is always written, unlike the optional keys below.
            serializer.add(str_name, myName.String);

            if (!Str.isNullOrEmpty(mySequence))
                serializer.add(str_sequence, mySequence.String);

            if (!Str.isNullOrEmpty(myObjName))
                serializer.add(str_objName, myObjName.String);

            // Each color channel is converted back to editor units and written only when it
            // differs from the value checked here.
            if (myHSLA.x != 0)
                serializer.add(str_hue, LevelEditorUtils.unityHueToEditorHue(myHSLA.x));

            if (myHSLA.y != 0)
                serializer.add(str_saturation, LevelEditorUtils.unitySaturationToEditorSaturation(myHSLA.y));

            if (myHSLA.z != 0)
                serializer.add(str_lightness, LevelEditorUtils.unityLightnessToEditorLightness(myHSLA.z));

            // Alpha is written only when below 1.
            if (myHSLA.w < 1)
                serializer.add(str_alpha, LevelEditorUtils.unityAlphaToEditorAlpha(myHSLA.w));

            if (myUseAsTint)
                serializer.add(str_useAsTint, myUseAsTint);

            if (myCamera != 6)
                serializer.add(str_camera, myCamera);

            if (myX != 0)
                serializer.add(str_x, myX);

            if (myY != 0)
                serializer.add(str_y, myY);

            if (myZ != 0)
                serializer.add(str_z, myZ);

            if (myScaleX != 1)
                serializer.add(str_scaleX, myScaleX);

            if (myScaleY != 1)
                serializer.add(str_scaleY, myScaleY);

            // Radians go out as degrees, so 1.5708 is written as about 90.
            if (myAngle != 0)
                serializer.add(str_angle, myAngle * Mathf.Rad2Deg);

            // Tiling details are nested under the flag and are not saved when tiling is off.
            if (myUseTiling)
            {
                serializer.add(str_useTiling, myUseTiling);

                // Zero pixel sizes are the read default and are not written.
                if (myTilingWidthPixels > 0)
                    serializer.add(str_tilingWidthPixels, myTilingWidthPixels);

                if (myTilingHeightPixels > 0)
                    serializer.add(str_tilingHeightPixels, myTilingHeightPixels);

                if (myTilingScaleX != 1)
                    serializer.add(str_tilingScaleX, myTilingScaleX);

                if (myTilingScaleY != 1)
                    serializer.add(str_tilingScaleY, myTilingScaleY);
            }

            if (myBind)
                serializer.add(str_bind, myBind);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getStr(str_name);
            mySequence = serializer.getStr(str_sequence);
            myObjName = serializer.getStr(str_objName);
            // Defaults here mirror the skip conditions in serialize, so an omitted key reads back
            // to the same value.
            myCamera = serializer.getInt(str_camera, 6);
            myX = serializer.getFloat(str_x, 0);
            myY = serializer.getFloat(str_y, 0);
            myZ = serializer.getFloat(str_z, 0);
            myScaleX = serializer.getFloat(str_scaleX, 1);
            myScaleY = serializer.getFloat(str_scaleY, 1);
            // Degrees to radians: 90 becomes about 1.5708.
            myAngle = serializer.getFloat(str_angle, 0) * Mathf.Deg2Rad;
            myBind = serializer.getBool(str_bind, false);

            // HSLA:
            float hue = LevelEditorUtils.editorHueToUnityHue(serializer.getInt(str_hue, 0));
            float saturation = LevelEditorUtils.editorSaturationToUnitySaturation(serializer.getInt(str_saturation, 0));
            float lightness = LevelEditorUtils.editorLightnessToUnityLightness(serializer.getInt(str_lightness, 0));
            // Alpha defaults to editor value 100 when absent.
            float alpha = LevelEditorUtils.editorAlphaToUnityAlpha(serializer.getInt(str_alpha, 100));

            myHSLA = new Vector4(hue, saturation, lightness, alpha);
            myUseAsTint = serializer.getBool(str_useAsTint, false);

            myUseTiling = serializer.getBool(str_useTiling, false);
            myTilingWidthPixels = serializer.getInt(str_tilingWidthPixels, 0);
            myTilingHeightPixels = serializer.getInt(str_tilingHeightPixels, 0);
            myTilingScaleX = serializer.getFloat(str_tilingScaleX, 1);
            myTilingScaleY = serializer.getFloat(str_tilingScaleY, 1);

            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // Create:
            Entity entity = new MeshAnimatorSerializer(myName).createEntity();

            NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
            // Leaves the entity's name unchanged when myObjName is empty.
            if (!Str.isNullOrEmpty(myObjName))
                nameComponent.setName(entity, myObjName);

            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator animator = meshAnimatorComponent.meshAnimator;

            animator.setCameraIndex(myCamera);

            if (!Str.isNullOrEmpty(mySequence))
                animator.setSequence(mySequence, false);

            animator.setHSLA(myHSLA);
            animator.setUseHSLAMultiple(myUseAsTint, false);

            TransformDataComponent transformComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            // Position, angle and scale go through the entity's TransformDataComponent, not a
            // Unity transform.
            transformComponent.x = myX;
            transformComponent.y = myY;
            transformComponent.z = myZ;
            transformComponent.setAngle(myAngle);
            transformComponent.setScale(myScaleX, myScaleY);

            // Tiling needs the concrete MeshAnimatorImpl; the cast assumes the animator is one.
            if (myUseTiling)
            {
                (meshAnimatorComponent.meshAnimator as MeshAnimatorImpl).tiling(myTilingWidthPixels, myTilingHeightPixels, myTilingScaleX, myTilingScaleY);
            }

            // Binding comes after all configuration is applied.
            if (myBind)
                Core.gameObjectDescriptorManager.bindEntity(entity);

            return true;
        }

    }
}
