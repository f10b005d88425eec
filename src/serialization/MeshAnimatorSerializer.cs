/*
 * Builds, loads, saves and edits a level entity whose visual is a mesh animator loaded by object
 * name. One of the four constructors fills the fields, then createEntity assembles the entity and
 * its components from them. unSerialize expects that entity and applies a JSON record on top of
 * it. serialize writes the current state back, leaving out values that equal the defaults used on
 * load. Scale and angle are stored relative to per-object registry values, and a flip is carried
 * by the sign of the stored scale, while the editor methods reuse the MeshAnimatorComponent to
 * wire input, outline selection and colliders.
 */
using UnityEngine;
using ni.ee.components;
using ni.animation.mesh;
using ni.@async;


namespace ni.serialization {
    public class MeshAnimatorSerializer : CommonSerializer {

        private ni.utils.str.Str myMeshAnimatorObjectName;
        private ni.utils.str.Str mySequenceName;
        private int mySequenceFps;

        /// <summary>
        /// Camera index 6 is the shared default: the JSON constructor and unSerialize fall back to
        /// it, and serialize leaves the key out when the index equals it.
        /// </summary>
        private int myCameraIndex = 6;

        /// <summary>
        /// Captured at the end of createEntity; _editor_setSelected copies it for the outline look
        /// and sets it back on deselection, so createEntity must have run before selection is
        /// toggled.
        /// </summary>
        private Material myMaterial;
        private int myLayerNumber;
        private bool myUseAsTint;
        private bool myUseAlphaWithCollider = true;
        private bool myEnableAtRuntime = true;
        private bool myStopAnimation;
        private bool myUseTiling;
        private int myTilingWidthPixels;
        private int myTilingHeightPixels;
        private float myTilingScaleX;
        private float myTilingScaleY;

        /// <summary>
        /// Passed to setSequence in createEntity; only the JSON constructor sets it true, so the
        /// other constructors leave it false.
        /// </summary>
        private bool myForceSwitchingSequence;

        // for duplication
        public MeshAnimatorSerializer(ni.utils.str.Str meshAnimatorObjectName) {
            myMeshAnimatorObjectName = meshAnimatorObjectName;
        }

        // for editor
        public MeshAnimatorSerializer(ni.utils.str.Str meshAnimatorObjectName, ni.utils.str.Str sequenceName) {
            myMeshAnimatorObjectName = meshAnimatorObjectName;
            mySequenceName = sequenceName;
        }

        // for editor
        public MeshAnimatorSerializer(ni.utils.str.Str meshAnimatorObjectName, ni.utils.str.Str sequenceName, int layerNumber) {
            myMeshAnimatorObjectName = meshAnimatorObjectName;
            mySequenceName = sequenceName;
            myLayerNumber = layerNumber;
        }

        // for game loading
        public MeshAnimatorSerializer(JsonSerializer serializer) {
            // Reads the same keys and defaults as unSerialize, so createEntity can configure the
            // animator before the record is applied; the fallbacks 6, true and true for camera,
            // collider alpha and runtime enable match the field initializers.
            myMeshAnimatorObjectName = serializer.getStr("name");
            mySequenceName = serializer.getStr("sequenceName");
            // Sequences from loaded data are set with the force flag, unlike those from the editor
            // constructors.
            myForceSwitchingSequence = true;
            myLayerNumber = serializer.getInt("layerNumber", 0);
            // A missing fps stays 0, which createEntity treats as keeping the animator's own rate
            // because it only applies values above zero.
            mySequenceFps = serializer.getInt("fps", 0);
            myCameraIndex = serializer.getInt("camera", 6);
            myUseAsTint = serializer.getBool("useAsTint", false);
            myUseAlphaWithCollider = serializer.getBool("useAlphaWithCollider", true);
            myEnableAtRuntime = serializer.getBool("enableAtRuntime", true);
            myStopAnimation = serializer.getBool("stopAnimation", false);
            myUseTiling = serializer.getBool("useTiling", false);
            myTilingWidthPixels = serializer.getInt("tilingWidthPixels", 0);
            myTilingHeightPixels = serializer.getInt("tilingHeightPixels", 0);
            myTilingScaleX = serializer.getFloat("tilingScaleX", 1);
            myTilingScaleY = serializer.getFloat("tilingScaleY", 1);
        }

        /// <summary>
        /// Needs createEntity to have run first, because the MeshAnimatorComponent read here is
        /// added there.
        /// </summary>
        override public void unSerialize(JsonSerializer serializer) {
            base.unSerialize(serializer);
            MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.utils.str.Str nameSerialized = serializer.getStr("name");

            ni.animation.mesh.MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
            // An unknown sequence name throws IllegalArgumentException; the raw name is logged and
            // the animator falls back to its default sequence without forcing.
            try {
                meshAnimator.setSequence(serializer.getStr("sequenceName"), myForceSwitchingSequence);
            } catch (ni.exceptions.IllegalArgumentException) {
                Debug.LogError("Sequence not found: " + serializer.getString("sequenceName", string.Empty) + " for object: " + nameSerialized);
                meshAnimator.setSequence(meshAnimator.getDefaultSequence(), false);
            }

            // -1 marks a missing key; any other value, including 0, is applied, whereas
            // createEntity only applies values above 0.
            int sequenceFPS = serializer.getInt("fps", -1);
            if (sequenceFPS > -1) {
                meshAnimator.setCurrentSequenceFPS(sequenceFPS);
            }

            int cameraIndex = serializer.getInt("camera", 6);
            meshAnimator.setCameraIndex(cameraIndex);

            // Colour values arrive in editor units and are converted to the animator's units;
            // missing hue, saturation and lightness fall back to 0 and alpha to 100.
            float newH = ni.editors.LevelEditorUtils.editorHueToUnityHue(serializer.getInt("hue", 0));
            float newS = ni.editors.LevelEditorUtils.editorSaturationToUnitySaturation(serializer.getInt("saturation", 0));
            float newL = ni.editors.LevelEditorUtils.editorLightnessToUnityLightness(serializer.getInt("lightness", 0));
            float newA = ni.editors.LevelEditorUtils.editorAlphaToUnityAlpha(serializer.getInt("alpha", 100));

            Vector4 newHSLA = new Vector4(newH, newS, newL, newA);
            // The same vector is stored both as the original HSLA and as the current one.
            meshAnimator.setOriginalHSLA(newHSLA);
            meshAnimator.setHSLA(newHSLA);

            NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
            nameComponent.setName(myEntity, serializer.getStr("nameComponentData"));

            ni.ee.components.LabelComponent labelComponent = myEntity.getComponent<ni.ee.components.LabelComponent>(ni.ee.components.LabelComponent.index);
            // serialize joined the labels with ';', so splitting restores one entry per label,
            // e.g. "door;red" adds "door" and "red".
            ni.utils.str.Str[] labels = serializer.getStr("labelComponentData").split(new char[] { ';' });
            for (int i = 0; i < labels.Length; i++) {
                labelComponent.addLabel(myEntity, labels[i]);
            }

            LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
            layerComponent.myLayer = serializer.getInt("layerNumber", 0);

            TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            transformDataComponent.x = serializer.getFloat("x", 0);
            transformDataComponent.y = serializer.getFloat("y", 0);
            // Stored scale is a factor on the registry scale and its sign records flipping.
            // Example: registry scaleX 2 and stored -1.5 give -3, so the animator flips on X and
            // the transform gets 3. A stored 0 gives 0 and falls back to the plain registry scale.
            float scaleX = serializer.getFloat("scaleX", 1) * TransformDataComponent.getScaleXFromRegistry(nameSerialized);
            if (scaleX == 0) {
                scaleX = TransformDataComponent.getScaleXFromRegistry(nameSerialized);
            }
            float scaleY = serializer.getFloat("scaleY", 1) * TransformDataComponent.getScaleYFromRegistry(nameSerialized);
            if (scaleY == 0) {
                scaleY = TransformDataComponent.getScaleYFromRegistry(nameSerialized);
            }

            // setFlipped is called only when at least one axis is negative; otherwise the
            // animator's flip state is left unchanged.
            if (scaleX < 0 || scaleY < 0) {
                meshAnimator.setFlipped(scaleX < 0, scaleY < 0);
            }
            transformDataComponent.setScale(Mathf.Abs(scaleX), Mathf.Abs(scaleY));
            // The stored angle is in degrees relative to the registry angle; the sum is converted
            // to radians, e.g. stored 10 plus registry 90 gives 100 degrees, about 1.745 radians.
            transformDataComponent.setAngle((serializer.getFloat("angle", 0) + TransformDataComponent.getAngleFromRegistry(nameSerialized)) * Mathf.Deg2Rad);

            bool useAsTint = serializer.getBool("useAsTint", false);
            meshAnimator.setUseHSLAMultiple(useAsTint, false);

            bool useAlphaWithCollider = serializer.getBool("useAlphaWithCollider", true);
            meshAnimator.getBaseObject().useAlphaWithCollider = useAlphaWithCollider;

            bool enableAtRuntime = serializer.getBool("enableAtRuntime", true);
            meshAnimator.getBaseObject().enableAtRuntime = enableAtRuntime;

            bool stopAnimation = serializer.getBool("stopAnimation", false);
            meshAnimator.getBaseObject().stopAnimation = stopAnimation;
            // The flag is kept on the base object so serialize can write it back, and the animator
            // is also stopped at once.
            if (stopAnimation) {
                meshAnimatorComponent.meshAnimator.stop();
            }

            // Width and height default to 0 and the scales to 1, the same values serialize leaves
            // out.
            if (serializer.getBool("useTiling", false)) {
                int tilingWidthPixels = serializer.getInt("tilingWidthPixels", 0);
                int tilingHeightPixels = serializer.getInt("tilingHeightPixels", 0);
                float tilingScaleX = serializer.getFloat("tilingScaleX", 1);
                float tilingScaleY = serializer.getFloat("tilingScaleY", 1);
                (meshAnimator as MeshAnimatorImpl).tiling(tilingWidthPixels, tilingHeightPixels, tilingScaleX, tilingScaleY);
            }

            // Dot data is read last through the shared helper, matching serializeDots at the end
            // of serialize.
            unSerializeDots(serializer);
        }

        /// <summary>
        /// Most optional keys are written only when they differ from the defaults unSerialize falls
        /// back to, so a default object produces a short record.
        /// </summary>
        override public void serialize(JsonSerializer serializer) {
            base.serialize(serializer);

            LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);

            ni.animation.mesh.MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
            ni.utils.str.Str objectName = meshAnimator.getName();

            // type and name are always written; on load, name is the key for the registry lookups
            // of scale and angle.
            serializer.add("type", meshAnimator.getAnimatorType());
            serializer.add("name", objectName);

            // The component name is written only when it is non-empty.
            if (!ni.utils.str.Str.isNullOrEmpty(nameComponent.Name)) {
                serializer.add("nameComponentData", nameComponent.Name.String);
            }

            ni.ee.components.LabelComponent labelComponent = myEntity.getComponent<ni.ee.components.LabelComponent>(ni.ee.components.LabelComponent.index);
            // Labels are joined with ';' and no trailing separator, e.g. ["door","red"] becomes
            // "door;red"; the key is written only when isValidString accepts the joined text.
            string labelData = string.Empty;
            System.Collections.Generic.List<ni.utils.str.Str> labels = labelComponent.myLabels;
            for (int i = 0; i < labels.Count; i++) {
                if (i == labels.Count - 1) {
                    // Last one
                    labelData += labels[i].String;
                } else {
                    labelData += labels[i].String + ";";
                }
            }
            if (ni.utils.str.StringUtils.isValidString(labelData)) {
                serializer.add("labelComponentData", labelData);
            }

            serializer.add("sequenceName", meshAnimator.getCurrentSequenceName());

            int sequenceFPS = meshAnimator.getCurrentSequenceFPS();
            int registryFPS = MeshAnimator.getFPSFromRegistry(meshAnimator.getName().String, meshAnimator.getCurrentSequenceName().String);
            // fps is written only when it departs from the expected rate: the registry value when
            // one exists, otherwise 30 (registry -1). Example: no registry entry and fps 24 writes
            // 24, while fps 30 writes nothing.
            if ((registryFPS != -1 && sequenceFPS != registryFPS) || (registryFPS == -1 && sequenceFPS != 30)) {
                serializer.add("fps", meshAnimator.getCurrentSequenceFPS());
            }

            int cameraIndex = meshAnimator.getCameraIndex();
            // Camera 6 is the load default, so it is not written.
            if (cameraIndex != 6) {
                serializer.add("camera", meshAnimator.getCameraIndex());
            }

            serializer.add("layerNumber", layerComponent.myLayer);
            // Layer is always written, and positions are rounded to two digits first.
            serializer.add("x", ni.utils.math.NIMathUtils.roundXdigits(transformDataComponent.x, 2));
            serializer.add("y", ni.utils.math.NIMathUtils.roundXdigits(transformDataComponent.y, 2));

            // Inverse of the load step: divide by the registry scale, then negate when flipped,
            // e.g. transform scale 3, registry 2 and flipped X write -1.5.
            float scaleX = transformDataComponent.getScaleX() / TransformDataComponent.getScaleXFromRegistry(objectName);
            if (meshAnimator.isFlippedX()) {
                scaleX = -scaleX;
            }
            serializer.add("scaleX", scaleX);

            float scaleY = transformDataComponent.getScaleY() / TransformDataComponent.getScaleYFromRegistry(objectName);
            if (meshAnimator.isFlippedY()) {
                scaleY = -scaleY;
            }
            serializer.add("scaleY", scaleY);
            // Radians are converted to degrees and the registry angle is subtracted, the inverse
            // of what unSerialize does.
            serializer.add("angle", transformDataComponent.getAngle() * Mathf.Rad2Deg - TransformDataComponent.getAngleFromRegistry(objectName));

            // Each boolean flag is written only when it differs from its load default: tint false,
            // collider alpha true, runtime enable true, stop false.
            if (meshAnimator.isHSLAMultipleUsed()) {
                serializer.add("useAsTint", true);
            }

            if (!meshAnimator.getBaseObject().useAlphaWithCollider) {
                serializer.add("useAlphaWithCollider", false);
            }

            if (!meshAnimator.getBaseObject().enableAtRuntime) {
                serializer.add("enableAtRuntime", false);
            }

            if (meshAnimator.getBaseObject().stopAnimation) {
                serializer.add("stopAnimation", true);
            }

            // Hue, saturation and lightness are skipped at 0, and alpha is written only below 1.
            Vector4 hsla = meshAnimator.getHSLA();
            if (hsla.x != 0) {
                serializer.add("hue", ni.editors.LevelEditorUtils.unityHueToEditorHue(hsla.x));
            }
            if (hsla.y != 0) {
                serializer.add("saturation", ni.editors.LevelEditorUtils.unitySaturationToEditorSaturation(hsla.y));
            }
            if (hsla.z != 0) {
                serializer.add("lightness", ni.editors.LevelEditorUtils.unityLightnessToEditorLightness(hsla.z));
            }
            if (hsla.w < 1) {
                serializer.add("alpha", ni.editors.LevelEditorUtils.unityAlphaToEditorAlpha(hsla.w));
            }

            // Tiling is read only from a MeshAnimatorImpl; width and height are written when
            // positive and the scales when not 1.
            MeshAnimatorImpl meshAnimatorImpl = meshAnimator as MeshAnimatorImpl;
            if (meshAnimatorImpl != null && meshAnimatorImpl.isTiled()) {
                serializer.add("useTiling", true);
                int tilingWidth = (meshAnimator as MeshAnimatorImpl).getTilingWidthInPixels();
                int tilingHeight = (meshAnimator as MeshAnimatorImpl).getTilingHeightInPixels();
                float tilingScaleX = (meshAnimator as MeshAnimatorImpl).getTilingScaleX();
                float tilingScaleY = (meshAnimator as MeshAnimatorImpl).getTilingScaleY();
                if (tilingWidth > 0) {
                    serializer.add("tilingWidthPixels", tilingWidth);
                }
                if (tilingHeight > 0) {
                    serializer.add("tilingHeightPixels", tilingHeight);
                }
                if (tilingScaleX != 1) {
                    serializer.add("tilingScaleX", tilingScaleX);
                }
                if (tilingScaleY != 1) {
                    serializer.add("tilingScaleY", tilingScaleY);
                }
            }

            serializeDots(serializer);
        }

        /// <summary>
        /// Copies only the object name; every other setting starts from the field initializers,
        /// e.g. camera 6 and both runtime flags true.
        /// </summary>
        override public CommonSerializer create() {
            return new MeshAnimatorSerializer(myMeshAnimatorObjectName);
        }

        override public ni.ee.Entity createEntity() {
            // The Name, Layer, Transform and TransformData components fetched below are not added
            // by this method, so they are expected on myEntity after the base call.
            base.createEntity();

            NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
            nameComponent.GameObjectType = myMeshAnimatorObjectName;

            LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
            layerComponent.myLayer = myLayerNumber;

            // The fresh dots component is emptied before the global dots are added.
            DotsComponent dotsComponent = myEntity.addComponentAndReturn<DotsComponent>(Core.entityEngine.createComponent<DotsComponent>());
            dotsComponent.myDots.clear();

            addGlobalDots();

            TimeManagerComponent component = myEntity.addComponentAndReturn<TimeManagerComponent>(Core.entityEngine.createComponent<TimeManagerComponent>());
            component.gameplayTime = true;

            MeshAnimatorComponent meshAnimatorComponent = myEntity.addComponentAndReturn<MeshAnimatorComponent>(Core.entityEngine.createComponent<MeshAnimatorComponent>());
            MeshAnimator meshAnimator = MeshAnimator.createFromResource(myMeshAnimatorObjectName, true);

            meshAnimatorComponent.meshAnimator = meshAnimator;

            // The animator's transform starts at z 0.001 before the transform data component takes
            // it over.
            meshAnimator.transform.position = new Vector3(0, 0, 0.001f);

            // Without a sequence name the default sequence is used; a name that is not found is
            // logged and also falls back to the default.
            if (!ni.utils.str.Str.isNullOrEmpty(mySequenceName)) {
                try {
                    meshAnimator.setSequence(mySequenceName, myForceSwitchingSequence);
                } catch (ni.exceptions.IllegalArgumentException) {
                    Debug.LogError("Sequence not found: " + mySequenceName);
                    meshAnimator.setSequence(meshAnimator.getDefaultSequence(), false);
                }
            } else {
                meshAnimator.setSequence(meshAnimator.getDefaultSequence(), false);                
            }

            meshAnimator.setCameraIndex(myCameraIndex);

            // Only a positive fps overrides the animator's rate, so the 0 left by a missing key
            // keeps the animator's own rate.
            if (mySequenceFps > 0) {
                meshAnimator.setCurrentSequenceFPS(mySequenceFps);
            }

            meshAnimator.setUseHSLAMultiple(myUseAsTint, false);
            meshAnimator.getBaseObject().useAlphaWithCollider = myUseAlphaWithCollider;
            meshAnimator.getBaseObject().enableAtRuntime = myEnableAtRuntime;
            // In editor mode the animator is always enabled; enableAtRuntime decides the state
            // only outside editor mode.
            meshAnimator.setEnabled(Core.EDITOR_MODE ? true : myEnableAtRuntime);
            meshAnimator.getBaseObject().stopAnimation = myStopAnimation;
            if (myStopAnimation) {
                meshAnimator.stop();
            } else {
                meshAnimator.play();
            }

            // The transform component is pointed at the animator's transform, and the registry
            // scale and angle (degrees converted to radians) become the starting transform data
            // before it is passed to _system_setUpdateTransform.
            TransformComponent transformComponent = myEntity.getComponent<TransformComponent>(TransformComponent.index);
            transformComponent.myTransform = meshAnimator.transform;

            TransformDataComponent transformDataComponent = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            float scaleX = TransformDataComponent.getScaleXFromRegistry(myMeshAnimatorObjectName);
            float scaleY = TransformDataComponent.getScaleYFromRegistry(myMeshAnimatorObjectName);
            transformDataComponent.setScaleX(scaleX);
            transformDataComponent.setScaleY(scaleY);
            transformDataComponent.setAngle(TransformDataComponent.getAngleFromRegistry(myMeshAnimatorObjectName) * Mathf.Deg2Rad);
            transformDataComponent._system_setUpdateTransform(transformComponent.myTransform);

            if (myUseTiling) {
                (meshAnimator as MeshAnimatorImpl).tiling(myTilingWidthPixels, myTilingHeightPixels, myTilingScaleX, myTilingScaleY);
            }

            // The entity is added to the engine only after it is fully configured.
            Core.entityEngine.addEntity(myEntity);

            // Cached for _editor_setSelected, which restores this unselected material on
            // deselection.
            myMaterial = meshAnimator.getMaterial();

            // Hover on the base object is forwarded as entity hover events that carry this entity.
            meshAnimator.getBaseObject().addOnHoverEnterDelegate(() => Core.eventRouter.fireEvent(new ni.game.based.EntityHoverEnterEvent(myEntity)));
            meshAnimator.getBaseObject().addOnHoverLeaveDelegate(() => Core.eventRouter.fireEvent(new ni.game.based.EntityHoverLeaveEvent(myEntity)));

            return myEntity;
        }


        /// <summary>
        /// Routes left-button clicks on the animator to the given delegate.
        /// </summary>
        override public void setClickDelegate(VoidDelegate clickDelegate) {
            MeshAnimatorComponent component = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = component.meshAnimator;

            meshAnimator.setLBClickListener(clickDelegate);
        }

        /// <summary>
        /// Wires click, drag-and-drop and hover delegates and turns drag-and-drop on; the hover
        /// delegates are added next to the event-firing ones from createEntity.
        /// </summary>
        override public void editMode(VoidDelegate clickDelegate, VoidDelegate startDD, ni.ui.dragdrop.DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD, VoidDelegate hoverEnterDelegate, VoidDelegate hoverLeaveDelegate) {
            MeshAnimatorComponent component = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = component.meshAnimator;

            meshAnimator.setLBClickListener(clickDelegate);
            meshAnimator.setDDListeners(startDD, dragDD, stopDD);
            meshAnimator.enableDD(true);

            meshAnimator.getBaseObject().addOnHoverEnterDelegate(hoverEnterDelegate);
            meshAnimator.getBaseObject().addOnHoverLeaveDelegate(hoverLeaveDelegate);
        }

        /// <summary>
        /// HSLA and the tint flag are read before the material changes and set again afterwards, so
        /// both materials show the same colour adjustment. Selection uses a copy of the cached
        /// material with an outline shader chosen to match the tint mode and _Outline set to 1, and
        /// deselection restores the cached material.
        /// </summary>
        override public void _editor_setSelected(bool isSelected, IDotEditor dotEditor) {
            MeshAnimatorComponent component = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = component.meshAnimator;

            Vector4 hsla = meshAnimator.getHSLA();
            bool useAsTint = meshAnimator.isHSLAMultipleUsed();

            if (isSelected) {
                Material m = new Material(myMaterial);
                if (meshAnimator.isHSLAMultipleUsed()) {
                    m.shader = Shader.Find("VellaLio/SimpleOutlineMultiple");
                } else {
                    m.shader = Shader.Find("VellaLio/SimpleOutline");
                }
                m.SetFloat("_Outline", 1);
                meshAnimator.setMaterial(m);
            } else {
                meshAnimator.setMaterial(myMaterial);
                meshAnimator.setUseHSLAMultiple(useAsTint, true);
            }
            meshAnimator.setHSLA(hsla);

            _editor_setSelected_dots(isSelected, dotEditor);
        }

        /// <summary>
        /// Spots for dots become children of the animator's base object.
        /// </summary>
        override public void _editor_addSpotForDotAsChild(ni.game.based.Spot spot) {
            MeshAnimatorComponent component = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = component.meshAnimator;

            meshAnimator.getBaseObject().addChild(spot);
        }

        /// <summary>
        /// Builds a CRLF-separated summary of type, layer, sequence and an optional name; line
        /// breaks are stripped from the sequence name so it stays on one line.
        /// </summary>
        override public string getInfo() {
            LayerComponent layerComponent = myEntity.getComponent<LayerComponent>(LayerComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;

            string modelInfo = getObjectType().String + "\r\n";
            modelInfo += "layer: " + layerComponent.myLayer + "\r\n";

            modelInfo += "sequence: " + meshAnimator.getCurrentSequenceName().replace("\n", string.Empty).replace("\r", string.Empty) + "\r\n";

            NameComponent nameComponent = myEntity.getComponent<NameComponent>(NameComponent.index);
            if (!ni.utils.str.Str.isNullOrEmpty(nameComponent.Name)) {
                modelInfo += "name: " + nameComponent.Name + "\r\n";
            }

            return modelInfo;
        }

        /// <summary>
        /// An existing hover collider is toggled on or off; when none exists, one is added only
        /// when enabling, and disabling does nothing.
        /// </summary>
        override public void _editor_enableCollider(bool isEnabled) {
            MeshAnimatorComponent component = myEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            ni.animation.mesh.MeshAnimator meshAnimator = component.meshAnimator;

            Collider collider = meshAnimator.getBaseObject().getHoverCollider();
            if (collider != null) {
                collider.enabled = isEnabled;
            } else {
                if (isEnabled) {
                    meshAnimator.addCollider();
                }
            }
        }
    }
}
