/*
 * Base for the editor's component panels. It keeps a full view and a folded view and shows one of
 * them, chosen by a flag in LevelEditorConfig stored under the panel name plus "_Folded". The fold
 * and unfold buttons write that flag and then ask the main window to rebuild the additional
 * window, which reads the flag back through checkIsFolded and getPanelHeight. myPanel is not set
 * here, so a derived class must assign it before either method runs.
 */
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
    public class EditorPropertiesPanel : DisplayObject
    {
        static readonly Str strEditorFoldedPanel = Str.create("Data/windows/EditorFoldedComponentPanel");

        protected UIWindowBaseObject myPanel;
        protected UIWindowBaseObject myFoldedPanel;
        /// <summary>
        /// Used as the config key prefix, the folded control's name and its label. onCreated reads
        /// it, so it must be set before creation; if left empty, every such panel shares the key
        /// "_Folded".
        /// </summary>
        protected string myComponentPanelName = string.Empty;

        public EditorPropertiesPanel()
        {
        }

        protected override void onCreated()
        {
            myFoldedPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName + "_Folded");
            myFoldedPanel.loadFromFile(strEditorFoldedPanel);
            addChild(myFoldedPanel);
            myFoldedPanel.getChildByName<TextObjectTMP>("ComponentLabel").setTextAsIs(myComponentPanelName);

            NIButton unfoldingButton = this.getChildByName<NIButton>("UnfoldingButton");
            if (unfoldingButton != null)
            {
                unfoldingButton.addListener((btn) =>
                {
                    // The flag is written first so the rebuild that follows already sees the new
                    // state.
                    LevelEditorConfig.setBool(myComponentPanelName + "_Folded", false);
                    CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
                });
            }

            NIButton foldingButton = this.getChildByName<NIButton>("FoldingButton");
            if (foldingButton != null)
            {
                foldingButton.addListener((btn) =>
                {
                    LevelEditorConfig.setBool(myComponentPanelName + "_Folded", true);
                    CheatManager.getEditor().levelEditorMainWindow.setupAdditionalWindow();
                });
            }
        }

        public float getPanelHeight()
        {
            bool isFolded = LevelEditorConfig.getBool(myComponentPanelName + "_Folded", false);

            // An absent key counts as unfolded, so the full panel's height is returned.
            return isFolded ? myFoldedPanel.getWindowSize().y : myPanel.getWindowSize().y;
        }

        protected bool checkIsFolded()
        {
            bool isFolded = LevelEditorConfig.getBool(myComponentPanelName + "_Folded", false);
            myFoldedPanel.setActive(isFolded);
            myPanel.setActive(!isFolded);

            return isFolded;
        }
    } // class EditorPropertiesPanel
} // namespace ni.leveleditor
