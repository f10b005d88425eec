/*
 * A scrollable list of all achievements. setup fills a grid in the slide area with one item per
 * achievement, setting each item's name, description and icon and laying out its two texts by
 * their measured heights. It then shows the completed/total count.
 */
using ni;
using ni.game.based.ui;
using ni.utils.str;
using ni.game.achievements;
using UnityEngine;

namespace dracula.ui
{
    public class AchievesWindow : ni.leveleditor.UIWindowBase
    {
        /// <summary>
        /// Extra space added to the two text heights when centring an item's texts.
        /// </summary>
        private const float lineSpacing = 0.4f;

        private NISlideArea mySlider;
        private ni.game.based.text.TextObjectTMP myCollectedTextTMP;

        protected override void onCreated()
        {
            base.onCreated();

            mySlider = getChildByName<NISlideArea>("NISlideArea");
            myCollectedTextTMP = base.getChildByName<ni.game.based.text.TextObjectTMP>("CollectedText");
            
            setup();
        }

        private void setup()
        {
            IGridLayout content = mySlider.getContentContainer();
            content.setGridItemTemplate("Data/Windows/AchievesBoxItem");
            content.setParameters(1u, 0u, 0.1f, 0f);
            // Each item id is looked up as "achieve" + id; an id with no achievement shows a
            // not-defined message in both texts.
            content.setup((uint)AchieveManager.getAchievesCount(), (int id, ni.ui.IWindowControl item) =>
            {
                Achieve achieve = AchieveManager.getAchieve("achieve" + id);

                ni.game.based.BaseObject obj = item.getBaseObject();
                ni.game.based.MeshAnimatorObject achieveLogo = obj.getChildByName<ni.game.based.MeshAnimatorObject>("achieveLogo");
                ni.game.based.text.TextObjectTMP achieveName = obj.getChildByName<ni.game.based.text.TextObjectTMP>("achieveName");
                ni.game.based.text.TextObjectTMP achieveDesc = obj.getChildByName<ni.game.based.text.TextObjectTMP>("achieveDesc");

                if (achieve != null)
                {
                    achieveName.setText(achieve.getNameKey(), string.Empty);
                    achieveDesc.setText(achieve.getDescriptionKey(), string.Empty);

                    float nameHeight = achieveName.getTextHeight();
                    float descHeight = achieveDesc.getTextHeight();
                    // Example: a name height of 0.3 and a description height of 0.5 give 1.2, so
                    // the name goes to y 0.3 and the description to y -0.1.
                    float achieveHeight = nameHeight + descHeight + lineSpacing;

                    achieveName.transform.localPosition = achieveName.transform.localPosition.SetY(achieveHeight / 2f - nameHeight);
                    achieveDesc.transform.localPosition = achieveDesc.transform.localPosition.SetY(-achieveHeight / 2f + descHeight);

                    if (achieveLogo != null)
                    {
                        if (achieve.getCompleted())
                        {
                            achieveLogo.setMesh(achieve.getIcon());
                        }
                        else
                        {
                            // Uncompleted achievements show the shared achievementsico0 mesh
                            // instead of their own icon.
                            achieveLogo.setMesh(str_achievementsico0);
                        }
                    }
                }
                else
                {
                    achieveName.setTextAsIs("Achieve" + id + " is not defined");
                    achieveDesc.setTextAsIs("Achieve" + id + " is not defined");
                }
                
                // The item and all its children are moved to the SlideArea layer.
                item.getBaseObject().transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));
            });

            // The text's current content is the format template; setup runs once from onCreated,
            // so the template is still the authored one.
            myCollectedTextTMP.setText(string.Format(myCollectedTextTMP.getText(), 
                AchieveManager.getCompletedAchievesCount().ToString() + "/" + AchieveManager.getAchievesCount().ToString()
                ), string.Empty);
        }
        
        private static readonly Str str_achievementsico0 = Str.create("achievementsico0");
    }
}
