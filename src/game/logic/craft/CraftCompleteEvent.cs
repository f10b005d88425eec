/*
 * Event fired by CraftRecipe after its features have run their actions; it carries the completed
 * recipe.
 */
using ni.events;

namespace ni.game.logic.craft
{
    public class CraftCompleteEvent : AbstractEvent
    {
        public CraftRecipe myCraftRecipe;
        
        public CraftCompleteEvent(CraftRecipe craftRecipe)
        {
            myCraftRecipe = craftRecipe;
        }
    }
}
