/*
 * Editor panel that shows and changes the selected entity's layer through a spin control.
 * onCreated names and loads the window, adds it, calls the base setup and wires the spin control
 * so each value change moves the entity to that layer. initialize copies the entity's stored layer
 * into the spin control unless the panel is folded.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor {
    public class LayerComponentPanel: EditorPropertiesPanel {
        private static readonly Str strEditorLayerComponentPanelPath = Str.create("Data/windows/EditorLayerComponentPanel");
        private NISpinControl myLayerSpinControl;

        public LayerComponentPanel() : base() {
        }

        protected override void onCreated() {
            // Also used as the name of the window created below.
            myComponentPanelName = "LayerComponent";

            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);

            myPanel.loadFromFile(strEditorLayerComponentPanelPath);
            addChild(myPanel);

            // Base setup runs after the layout has been loaded and added.
            base.onCreated();

            myLayerSpinControl = getChildByName<NISpinControl>("LayerSpinControl");
            myLayerSpinControl.setOnValueChangeDelegate(delegate(float value) {
                // The cast truncates toward zero, e.g. 2.7 becomes layer 2.
                int layer = (int)value;
                Entity entity = CheatManager.getEditor().getSelectedEntity();
                // The new layer also becomes the editor's current layer before the entity is moved
                // into it.
                CheatManager.getEditor().setCurrentLayer(layer, true);
                EELevelObject eeLevel = LevelObject.getLevelObject() as EELevelObject;
                eeLevel.changeEntityLayer(layer, entity);
                // The entity takes on the target layer's freeze and visibility states, then z
                // order is rebuilt for the new layer placement.
                CheatManager.getEditor().setEntityFreezing(entity, CheatManager.getEditor().getLayerFreezing(layer));
                CheatManager.getEditor().setEntityVisibility(entity, CheatManager.getEditor().getLayerVisibility(layer));
                eeLevel.updateZOrder();
            });
        }

        public void initialize() {
            // A folded panel skips the refresh and keeps its last value.
            if (checkIsFolded()) {
                return;
            }

            LayerComponent layerComponent = CheatManager.getEditor().getSelectedEntity()
                .getComponent<LayerComponent>(LayerComponent.index);
            myLayerSpinControl.setValue(layerComponent.myLayer, false);
        }
    }
}
