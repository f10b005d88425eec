/*
 * Shows and edits the selected entity's position, scale and rotation through spin controls, plus
 * flip and center buttons. setTransformDataComponent binds every control to one transform data
 * component, translating between the stored values and the shown ones: scale is divided by a
 * per-object-type registry value and carries the mesh's flip state as a sign, and the angle is
 * stored in radians but shown in degrees less a per-type registry offset. The type comes from the
 * entity's serializer component and is empty when there is none. updatePosition re-reads position
 * after the entity moves elsewhere.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
    public class TransformPropertiesPanel : EditorPropertiesPanel
    {
        
        NISpinControl myPositionXControl;
        NISpinControl myPositionYControl;
        
        NISpinControl myScaleXControl;
        NISpinControl myScaleYControl;
        
        NISpinControl myAngleControl;

        NIButton myFlipXButton;
        NIButton myFlipYButton;

        NIButton myCenterButton;
        
        /// <summary>
        /// Set by setTransformDataComponent and read by every delegate and by updatePosition; a
        /// folded panel never sets it.
        /// </summary>
        TransformDataComponent myTransformDataComponent;

        static readonly Str strEditorTransformPropertiesPanel = Str.create("Data/windows/EditorTransformPropertiesPanel");

        public TransformPropertiesPanel()
        {

        }

        protected override void onCreated()
        {
            myComponentPanelName = "TransformDataComp.";
            
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorTransformPropertiesPanel);
            addChild(myPanel);

            base.onCreated();

            myPositionXControl = getChildByName<NISpinControl>("PositionXSpin");
            myPositionYControl = getChildByName<NISpinControl>("PositionYSpin");

            myScaleXControl = getChildByName<NISpinControl>("ScaleXSpin");
            myScaleYControl = getChildByName<NISpinControl>("ScaleYSpin");

            myAngleControl = getChildByName<NISpinControl>("AngleSpin");

            myFlipXButton = getChildByName<NIButton>("FlipXButton");
            myFlipYButton = getChildByName<NIButton>("FlipYButton");

            myCenterButton = getChildByName<NIButton>("CenterButton");
        }

        public void setTransformDataComponent(Entity entity, TransformDataComponent transformDataComponent, MeshAnimatorComponent mac)
        {
            // A folded panel binds nothing, so its controls keep the delegates and component of
            // the previous call.
            if (checkIsFolded())
            {
                return;
            }

            myTransformDataComponent = transformDataComponent;
            
            myPositionXControl.setValue(myTransformDataComponent.x, true);
            myPositionXControl.setOnValueChangeDelegate((value) => { myTransformDataComponent.x = value; });

            myPositionYControl.setValue(myTransformDataComponent.y, true);
            myPositionYControl.setOnValueChangeDelegate((value) => { myTransformDataComponent.y = value; });

            Str objectType = Str.Empty;
            SerializerComponent serializerComponent = CheatManager.getEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
            if (serializerComponent != null)
            {
                objectType = serializerComponent.mySerializer.getObjectType();
            }
                       
            // Turns a shown scale into a stored one: a shown value of -1.5 with registry scale 2
            // gives -3, which flips the mesh on X and stores 3, so the stored scale is never
            // negative.
            myScaleXControl.setOnValueChangeDelegate((value) => {
                var realValue = value * TransformDataComponent.getScaleXFromRegistry(objectType);
                if (mac != null)
                {
                    mac.meshAnimator.setFlipped(realValue < 0, mac.meshAnimator.isFlippedY());
                }
                
                myTransformDataComponent.setScaleX(Mathf.Abs(realValue));
            });

            float x = 1f;
            if (mac != null && mac.meshAnimator.isFlippedX())
            {
                x = -1f;
            }

            // Shows the stored scale in registry units with the flip as a sign: stored 3, registry
            // 2 and a flipped mesh show -1.5; with no mesh animator the sign is always positive.
            myScaleXControl.setValue(myTransformDataComponent.getScaleX() / TransformDataComponent.getScaleXFromRegistry(objectType) * x, false);

            myScaleYControl.setOnValueChangeDelegate((value) => {
                var realValue = value * TransformDataComponent.getScaleYFromRegistry(objectType);
                if (mac != null)
                {
                    mac.meshAnimator.setFlipped(mac.meshAnimator.isFlippedX(), realValue < 0);
                }

                myTransformDataComponent.setScaleY(Mathf.Abs(realValue));
            });

            float y = 1f;
            if (mac != null && mac.meshAnimator.isFlippedY())
            {
                y = -1f;
            }

            myScaleYControl.setValue(myTransformDataComponent.getScaleY() / TransformDataComponent.getScaleYFromRegistry(objectType) * y, false);

            // 57.29578 converts radians to degrees; a stored angle of pi/2 with a registry angle
            // of 30 shows as 60 after normalizing.
            float angle = TransformDataComponent.normalizeAngle(myTransformDataComponent.getAngle() * 57.29578f - TransformDataComponent.getAngleFromRegistry(objectType));
            
            // Each update normalizes the entered angle, writes it back to the control and stores
            // it in radians (0.017453292 per degree) with the registry offset added back, so 60 is
            // stored as 90 degrees.
            myAngleControl.setOnValueUpdateDelegate((value) =>
            {
                value = TransformDataComponent.normalizeAngle(value);
                myAngleControl.setValue(value, false);

                myTransformDataComponent.setAngle((value + TransformDataComponent.getAngleFromRegistry(objectType)) * 0.017453292f);
                return value;
            });

            myAngleControl.setValue(Mathf.Round(angle), true);

            // Listeners are cleared before adding because this method runs on every layout;
            // otherwise one click would run handlers bound to earlier components.
            myFlipXButton.removeAllListeners();
            myFlipXButton.addListener((btn) =>
            {
                // Starts from the unsigned shown scale and makes it negative only when the mesh is
                // not flipped yet, so each click toggles the sign; the scale delegate above maps
                // that sign onto the mesh flip.
                float xScale = myTransformDataComponent.getScaleX() / TransformDataComponent.getScaleXFromRegistry(objectType);
                if (mac != null)
                {
                    bool flipx = !mac.meshAnimator.isFlippedX();
                    if (flipx)
                    {
                        xScale = -xScale;
                    }
                }
                
                myScaleXControl.setValue(xScale, true);

                // Mirrors the rotation as well, so a shown 30 degrees becomes 330, and the
                // entity's dots are rebuilt to match the new orientation.
                myAngleControl.setValue(360 - myAngleControl.getValue(), true);

                serializerComponent.mySerializer._editor_recreate_dots(CheatManager.getEditor());
            });

            myFlipYButton.removeAllListeners();
            myFlipYButton.addListener((btn) =>
            {
                float yScale = myTransformDataComponent.getScaleY() / TransformDataComponent.getScaleYFromRegistry(objectType);
                if (mac != null)
                {
                    bool flipy = !mac.meshAnimator.isFlippedY();
                    if (flipy)
                    {
                        yScale = -yScale;
                    }
                }
                
                myScaleYControl.setValue(yScale, true);

                myAngleControl.setValue(360 - myAngleControl.getValue(), true);

                serializerComponent.mySerializer._editor_recreate_dots(CheatManager.getEditor());
            });

            myCenterButton.removeAllListeners();
            myCenterButton.addListener((btn) =>
            {
                // Centering sets both position controls to zero, the same path a typed value
                // takes.
                myPositionXControl.setValue(0, true);
                myPositionYControl.setValue(0, true);
            });
        }

        /// <summary>
        /// Re-reads the stored position into the controls; it relies on a previously bound
        /// component.
        /// </summary>
        public void updatePosition()
        {
            myPositionXControl.setValue(myTransformDataComponent.x, true);
            myPositionYControl.setValue(myTransformDataComponent.y, true);
        }
    }
}
