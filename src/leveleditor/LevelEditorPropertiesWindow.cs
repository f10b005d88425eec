/*
 * Builds the level editor's properties column for whatever the editor currently has selected. One
 * instance of each component panel is created up front and hidden, then setupComponents clears the
 * column and shows the panels that match the selected entity's components. Each shown panel is
 * placed at the running Y value, recorded in myPropertyList and followed by subtracting its
 * height, so the call order in setupComponents is the top-to-bottom order on screen. A selection
 * of several entities shows only the multi-selection panel, and an empty selection leaves
 * everything hidden. clearProperties must run before a new layout because it resets both the list
 * and the decor checkbox listeners.
 */
using System.Collections.Generic;
using ni.ee.components;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.spots;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{

    public class LevelEditorPropertiesWindow : LevelEditorAdditionalWindow
    {
        /// <summary>
        /// Panels shown in the current layout, in placement order; its Count also sets the depth
        /// offset of the next panel, and clearProperties hides every entry and empties it.
        /// </summary>
        protected List<BaseObject> myPropertyList = new List<BaseObject>();

        /// <summary>
        /// Kept out of myPropertyList and hidden separately in clearProperties, because it sits
        /// beside the decor checkbox and takes no vertical space in the stack.
        /// </summary>
        protected DescriptorIndicatorPanel myDescriptorIndicatorPanel;
        protected LayerComponentPanel myLayerComponentPanel;
        protected DotsListPanel myDotsListPanel;
        protected GlobalDotPanel myGlobalDotPanel;
        protected LocalDotPanel myLocalDotPanel;
        protected MeshAnimatorComponentPanel myMeshAnimatorComponentPanel;
        protected TagsPanel myTagsComponentPanel;
        protected NameComponentPanel myNameComponentPanel;
        protected TransformPropertiesPanel myTransformPropertiesPanel;
        protected MultipleSelectedObjectsPanel myMultipleSelectedObjectsPanel;

        NICheckbox myDecorCheckbox;
        TextObjectTMP myDecorLabel;

        public LevelEditorPropertiesWindow()
        {

        }
        
        protected override void onCreated()
        {
            base.onCreated();

            // The decor checkbox and label come from the window's own layout by name and stay
            // hidden until setupSerializerComponent finds a serializer on the selection.
            myDecorCheckbox = getChildByName<NICheckbox>("DecorCheckbox");
            myDecorCheckbox.setActive(false);
            myDecorLabel = getChildByName<TextObjectTMP>("DecorLabel");
            myDecorLabel.setActive(false);

            // Every panel is created once here, attached as a child and hidden; the setup methods
            // reuse these instances, so each panel type appears at most once per layout.
            myDescriptorIndicatorPanel = BaseObject.createObject<DescriptorIndicatorPanel>(null, true);
            addChild(myDescriptorIndicatorPanel);
            myDescriptorIndicatorPanel.setActive(false);

            myLayerComponentPanel = BaseObject.createObject<LayerComponentPanel>(null, true);
            addChild(myLayerComponentPanel);
            myLayerComponentPanel.setActive(false);

            myMeshAnimatorComponentPanel = BaseObject.createObject<MeshAnimatorComponentPanel>(null, true);
            addChild(myMeshAnimatorComponentPanel);
            myMeshAnimatorComponentPanel.setActive(false);

            myDotsListPanel = BaseObject.createObject<DotsListPanel>(null, true);
            addChild(myDotsListPanel);
            myDotsListPanel.setActive(false);

            myGlobalDotPanel = BaseObject.createObject<GlobalDotPanel>(null, true);
            addChild(myGlobalDotPanel);
            myGlobalDotPanel.setActive(false);

            myLocalDotPanel = BaseObject.createObject<LocalDotPanel>(null, true);
            addChild(myLocalDotPanel);
            myLocalDotPanel.setActive(false);

            myTagsComponentPanel = BaseObject.createObject<TagsPanel>(null, true);
            addChild(myTagsComponentPanel);
            myTagsComponentPanel.setActive(false);

            myNameComponentPanel = BaseObject.createObject<NameComponentPanel>(null, true);
            addChild(myNameComponentPanel);
            myNameComponentPanel.setActive(false);

            myTransformPropertiesPanel = BaseObject.createObject<TransformPropertiesPanel>(null, true);
            addChild(myTransformPropertiesPanel);
            myTransformPropertiesPanel.setActive(false);

            myMultipleSelectedObjectsPanel = BaseObject.createObject<MultipleSelectedObjectsPanel>(null, true);
            addChild(myMultipleSelectedObjectsPanel);
            myMultipleSelectedObjectsPanel.setActive(false);
        }

        public override void clearProperties()
        {
            // Empties the title, which setupSerializerComponent refills from the serializer's
            // object type.
            setTextAsIs("TitleText", string.Empty);

            myDecorCheckbox.setActive(false);
            // setupSerializerComponent adds a new listener on every layout, so dropping the old
            // ones keeps a click from writing isDecor through closures over earlier selections.
            myDecorCheckbox.removeAllListeners();
            myDecorLabel.setActive(false);

            myDescriptorIndicatorPanel.setActive(false);

            foreach (var a in myPropertyList)
            {
                a.setActive(false);
            }
            // Emptying the list also resets the depth offset, so the first panel of the next
            // layout starts again at z -0.1.
            myPropertyList.Clear();
        }

        /// <summary>
        /// Rebuilds the whole column from scratch on each call; it runs clearProperties first, so
        /// calling it repeatedly never stacks duplicate panels.
        /// </summary>
        public override void setupComponents()
        {
            clearProperties();
            // Starting top edge of the stack; for example, a 1.0-high transform panel placed here
            // moves the next panel to 3.3.
            myCurrentComponentY = 4.3f;

            if (CheatManager.getEditor().getSelectedEntity() != null)
            {
                // Runs first because it fills the title and shows the decor checkbox, whose row
                // the descriptor panel then takes its Y from.
                setupSerializerComponent();

                setupDescriptorComponent();

                // These calls set the on-screen order: transform, layer, dots, mesh animator,
                // name, tags, each skipped when the entity lacks that component.
                setupTransformDataComponent();
                setupLayerComponent();
                setupDotsComponent();
                setupMeshAnimatorComponent();
                setupNameComponent();
                setupTagsComponent();
            }
            else if (CheatManager.getEditor().getSelectedEntitiesCount() > 1)
            {
                setupMultipleSelectedObjectsPanel();
            }
        }

        /// <summary>
        /// Refreshes the indicators in place without changing their position or visibility, so a
        /// change can be shown without rebuilding the whole column.
        /// </summary>
        public void updateDescriptorIndicators()
        {
            myDescriptorIndicatorPanel.initialize();
        }
        void setupDescriptorComponent()
        {
            myDescriptorIndicatorPanel.initialize();
            // Placed at x 0.46 on the decor checkbox's row rather than at myCurrentComponentY, so
            // it does not push later panels down.
            myDescriptorIndicatorPanel.transform.localPosition = new Vector3(0.46f, myDecorCheckbox.transform.localPosition.y, -0.1f);
            myDescriptorIndicatorPanel.setActive(true);
        }

        void setupLayerComponent()
        {
            LayerComponent layerComponent = CheatManager.getEditor().getSelectedEntity().getComponent<LayerComponent>(LayerComponent.index);
            if (layerComponent != null)
            {
                myLayerComponentPanel.initialize();
                // Depth is -0.1 plus 0.01 per panel already placed, so the third panel gets z
                // -0.08 and each later panel sits slightly behind the earlier ones.
                myLayerComponentPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myLayerComponentPanel);

                myLayerComponentPanel.setActive(true);

                // Subtracting the panel's height makes the next panel start directly beneath this
                // one.
                myCurrentComponentY -= myLayerComponentPanel.getPanelHeight();
            }
        }

        void setupNameComponent()
        {
            NameComponent nameComponent = CheatManager.getEditor().getSelectedEntity().getComponent<NameComponent>(NameComponent.index);
            if (nameComponent != null)
            {
                myNameComponentPanel.initialize();
                myNameComponentPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myNameComponentPanel);

                myNameComponentPanel.setActive(true);

                myCurrentComponentY -= myNameComponentPanel.getPanelHeight();
            }
        }

        void setupTagsComponent()
        {
            TagsComponent tagsComponent = CheatManager.getEditor().getSelectedEntity().getComponent<TagsComponent>(TagsComponent.index);
            if (tagsComponent != null)
            {
                myTagsComponentPanel.initialize();
                myTagsComponentPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myTagsComponentPanel);

                myTagsComponentPanel.setActive(true);

                myCurrentComponentY -= myTagsComponentPanel.getPanelHeight();
            }
        }

        protected virtual void setupMeshAnimatorComponent()
        {
            MeshAnimatorComponent meshAnimatorComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (meshAnimatorComponent != null)
            {
                myMeshAnimatorComponentPanel.initialize();
                myMeshAnimatorComponentPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myMeshAnimatorComponentPanel);

                myMeshAnimatorComponentPanel.setActive(true);

                myCurrentComponentY -= myMeshAnimatorComponentPanel.getPanelHeight();
            }
        }

        /// <summary>
        /// Shows the list of every dot of the selected entity; the entity null check and
        /// hasComponent both guard it, and getComponent is checked again before use.
        /// </summary>
        void setupDotsListPanel()
        {
            var entity = CheatManager.getEditor().getSelectedEntity();
            if (entity != null)
            {
                if (entity.hasComponent(DotsComponent.index))
                {
                    DotsComponent dotsComponent = entity.getComponent<DotsComponent>(DotsComponent.index);
                    if (dotsComponent != null)
                    {
                        myDotsListPanel.initialize(dotsComponent.myDots.asList());
                        myDotsListPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                        myPropertyList.Add(myDotsListPanel);

                        myDotsListPanel.setActive(true);

                        myCurrentComponentY -= myDotsListPanel.getPanelHeight();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the dots list, then the panels for the editor's selected dot: the global panel for
        /// any selected dot, and the local panel only when the dot is not a global one.
        /// </summary>
        void setupDotsComponent()
        {
            setupDotsListPanel();

            // The selected dot is read from the editor rather than from the entity, so its panels
            // appear only when the entity also has a dots component.
            var dot = CheatManager.getEditor().mySelectedDot;
            
            if (dot != null)
            {
                if (CheatManager.getEditor().getSelectedEntity().hasComponent(DotsComponent.index))
                {
                    myGlobalDotPanel.initialize(dot);
                    myGlobalDotPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                    myPropertyList.Add(myGlobalDotPanel);

                    myGlobalDotPanel.setActive(true);

                    myCurrentComponentY -= myGlobalDotPanel.getPanelHeight();

                    if (DotsComponent.isGlobalDot(dot))
                    {
                        // Hidden explicitly because a global dot has no local panel to show, and
                        // it is left out of myPropertyList.
                        myLocalDotPanel.setActive(false);
                    }
                    else
                    {
                        myLocalDotPanel.initialize(dot);
                        myLocalDotPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                        myPropertyList.Add(myLocalDotPanel);

                        myLocalDotPanel.setActive(true);

                        myCurrentComponentY -= myLocalDotPanel.getPanelHeight();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the title from the serializer's object type and binds the decor checkbox to that
        /// serializer's isDecor flag.
        /// </summary>
        void setupSerializerComponent()
        {
            SerializerComponent serializerComponent = CheatManager.getEditor().getSelectedEntity().getComponent<SerializerComponent>(SerializerComponent.index);
            if (serializerComponent != null)
            {
                setTextAsIs("TitleText", serializerComponent.mySerializer.getObjectType().String);

                myDecorCheckbox.setActive(true);
                myDecorLabel.setActive(true);

                myDecorCheckbox.setChecked(serializerComponent.mySerializer.isDecor);
                // The closure captures this entity's serializer component, so toggling the
                // checkbox edits the entity that was selected when the layout was built.
                myDecorCheckbox.addListener((btn) => 
                {
                    serializerComponent.mySerializer.isDecor = myDecorCheckbox.isChecked();
                });
            }
        }

        void setupTransformDataComponent()
        {
            // The mesh animator component is passed along, possibly null, so the transform panel
            // can show a flipped mesh as a negative scale.
            TransformDataComponent transformDataComponent = CheatManager.getEditor().getSelectedEntity().getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent macComponent = CheatManager.getEditor().getSelectedEntity().getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (transformDataComponent != null)
            {
                myTransformPropertiesPanel.setTransformDataComponent(CheatManager.getEditor().getSelectedEntity(), transformDataComponent, macComponent);
                myTransformPropertiesPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myTransformPropertiesPanel);

                myTransformPropertiesPanel.setActive(true);

                myCurrentComponentY -= myTransformPropertiesPanel.getPanelHeight();
            }
        }

        public void updateTransformProperty()
        {
            // The panel is created in onCreated, so this check only matters when it is called
            // before creation; it refreshes positions even while the panel is hidden.
            if (myTransformPropertiesPanel != null)
            {
                myTransformPropertiesPanel.updatePosition();
            }
        }

        /// <summary>
        /// Re-checks the selection count so it can also be called from outside setupComponents;
        /// unlike the other panels this one gets no initialize call.
        /// </summary>
        public void setupMultipleSelectedObjectsPanel()
        {
            if (CheatManager.getEditor().getSelectedEntitiesCount() > 1)
            {
                myMultipleSelectedObjectsPanel.transform.localPosition = new Vector3(0f, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
                myPropertyList.Add(myMultipleSelectedObjectsPanel);

                myMultipleSelectedObjectsPanel.setActive(true);

                myCurrentComponentY -= myMultipleSelectedObjectsPanel.getPanelHeight();
            }
        }
    }
}
