/*
 * Offers flip buttons for a multi-selection by firing synthetic key-down events through the event
 * router, so flipping runs through the same key handling as the keyboard shortcuts.
 */
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
using ni.editors;
using ni.editors.undo_redo;
using ni.debug;
using ni.utils.pair;
using ni.common_classes;
using ni.game.based;
using ni.leveleditor;

namespace ni.leveleditor
{
    public class MultipleSelectedObjectsPanel : EditorPropertiesPanel
    {
        private static readonly Str strEditorMultipleSelectedObjectsPanelPath = Str.create("Data/Windows/EditorMultipleSelectedObjectsPanel");
        private NIButton myFlipXButton;
        private NIButton myFlipYButton;

        public MultipleSelectedObjectsPanel() : base()
        {
        }

        protected override void onCreated()
        {
            myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
            myPanel.loadFromFile(strEditorMultipleSelectedObjectsPanelPath);
            addChild(myPanel);

            myFlipXButton = getChildByName<NIButton>("FlipXButton");
            // Each button is optional; if the layout lacks it, it is simply left unwired.
            if (myFlipXButton != null)
            {
                // The event is fired on every click with no selection check here; acting on the
                // selection is left to whatever handles the key event.
                myFlipXButton.addListener(delegate (NIButtonBase btn)
                {
                    Core.eventRouter.fireEvent(new KeyDownEvent(UnityEngine.KeyCode.Home)); // Home == flip x
                });
            }

            myFlipYButton = getChildByName<NIButton>("FlipYButton");
            if (myFlipYButton != null)
            {
                myFlipYButton.addListener(delegate (NIButtonBase btn)
                {
                    Core.eventRouter.fireEvent(new KeyDownEvent(UnityEngine.KeyCode.End)); // End == flip y
                });
            }
        }
    }
}
