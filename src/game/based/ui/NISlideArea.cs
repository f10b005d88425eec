/*
 * Provides a scrollable area that shows a GridLayout as its content, driven by a scroll control
 * found by name. onCreated builds the content grid, resets it to the area's size, and binds the
 * scroll control. The scroll control's percentage is inverted into a content offset, and the grid
 * then recycles its rows. resetContent prepares the grid's bounds and template, after which the
 * grid is filled through getContentContainer.
 */
using ni.ee;
using ni.events;
using ni.reflect;
using ni.serialization;
using UnityEngine;

namespace ni.game.based.ui
{
    [ExecuteInEditMode]
    public class NISlideArea : NICompoundButton
    {
        /// <summary>
        /// The child name the binder searches for. It is saved and loaded with the object, as is
        /// the template path below.
        /// </summary>
        public string SCROLL_CONTROL_NAME = string.Empty;
        public string GRID_ITEM = string.Empty;

        private ControlBinder<NIScroll> myScrollBinder;

        private GridLayout myContent;

        public NISlideArea()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();

            OffscreenCameraTexture offscreenCameraTexture = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
            offscreenCameraTexture.getCamera().farClipPlane = 1.5f;
            myContent = createObject<GridLayout>();
            myContent.name = "Content";
            addWindowChild(myContent);
            // Runs before the binder is created, which is why resetContent checks the binder for
            // null.
            resetContent();

            myScrollBinder = new ControlBinder<NIScroll>(this, SCROLL_CONTROL_NAME, (ctrl) =>
            {
                // Runs once the named control is bound. Setting the percentage to 1 maps, through
                // 1 - percentage, to an offset of 0, so the content starts at the top.
                myScrollBinder.getControl().setChangeScrollDelegate(() =>
                {
                    setContentPosition(1 - myScrollBinder.getControl().getPercentage());
                });
                myScrollBinder.getControl().setPercentage(1);
                myContent.setScrollControl(myScrollBinder.getControl());
            });
            myScrollBinder.bindControls();
        }

        /// <summary>
        /// With content 430 high in an area 300 high, 130 units are hidden, and a value of 0.5
        /// moves the content to -65. When the content fits, it is not moved.
        /// </summary>
        public void setContentPosition(float percentage)
        {
            percentage = Mathf.Clamp(percentage, 0, 1);

            float hidden = myContent.getWindowHeight() - getWindowHeight();
            if (hidden > 0)
            {
                myContent.setWindowY(-hidden * percentage);
                myContent.changePosition();
            }
        }

        public void setWheelEnabled(bool isWheelEnabled)
        {
            myContent.setWheelEnabled(isWheelEnabled);
        }

        public bool getWheelEnabled()
        {
            return myContent.getWheelEnabled();
        }

        public void resetContent()
        {
            myContent.resetContent();
            // The grid gets the area's size as its window size and its bounds; setup later
            // replaces the height with the full content height.
            myContent.setWindowWidth(getWindowWidth());
            myContent.setWindowHeight(getWindowHeight());
            myContent.applyModifications();

            myContent.setWindowX(0);
            myContent.setWindowY(0);

            myContent.setGridItemTemplate(GRID_ITEM);

            myContent.setBounds(getWindowWidth(), getWindowHeight());

            if (myScrollBinder != null)
            {
                myScrollBinder.getControl().setPercentage(1);
            }
        }

        public IGridLayout getContentContainer()
        {
            return myContent;
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("myColliderWidth", myColliderWidth);
            serializer.add("myColliderHeight", myColliderHeight);
            serializer.add("SCROLL_CONTROL_NAME", SCROLL_CONTROL_NAME);
            serializer.add("GRID_ITEM", GRID_ITEM);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            base._unSerializeImpl(serializer, false);

            // These defaults apply when the keys are absent from the stored data.
            myColliderWidth = serializer.getFloat("myColliderWidth", 1);
            myColliderHeight = serializer.getFloat("myColliderHeight", 1);
            SCROLL_CONTROL_NAME = serializer.getString("SCROLL_CONTROL_NAME", string.Empty);
            GRID_ITEM = serializer.getString("GRID_ITEM", string.Empty);

            if (callOnCreate)
            {
                onCreated();
            }
        }

        protected override bool needStopCamera()
        {
            return false;
        }

        protected override void onUpdateEvent()
        {
            if (myScrollBinder != null)
            {
                // Binding is attempted again on every update, not only in onCreated.
                myScrollBinder.bindControls();
            }

            base.onUpdateEvent();
        }

        //Метод вызывается в редакторе объекта
        public void _editor_initialize_NISlideArea()
        {
            // Builds the child hierarchy in the editor: an offscreen camera on the SlideArea
            // layer, the same layer GridLayout puts its items on, placed at z = -1, followed by a
            // Content sprite on that layer.
            OffscreenCameraTexture offscreenCameraTexture = createObject<OffscreenCameraTexture>();
            offscreenCameraTexture.addComponent<VellaLioOtherSepiaShader>();
            offscreenCameraTexture.addComponent<VellaLioOtherTintShader>();
            offscreenCameraTexture.mySizeX = 0.5f;
            offscreenCameraTexture.mySizeY = 0.5f;
            offscreenCameraTexture.myTextureSizeX = 200;
            offscreenCameraTexture.myTextureSizeY = 200;
            offscreenCameraTexture.layerName = "SlideArea";
            offscreenCameraTexture.getCamera().farClipPlane = 1.5f;
            offscreenCameraTexture._onCreated();
            addChild(offscreenCameraTexture);
            offscreenCameraTexture.transform.localPosition = new Vector3(0, 0, -1);
            offscreenCameraTexture.addComponent<VellaLioOtherTintShader>();

            explicitOnCreated();

            SpriteObject content = createObject<SpriteObject>();
            content.name = "Content";
            content.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
            addChild(content);
        }
    }
}
