using ni.events;

namespace ni.game.logic.craft
{
    /// <summary>
    /// Carries a recipe for the time-to-use notification.
    /// </summary>
    public class CraftRecipeTimeToUseEvent : AbstractEvent
    {
        public CraftRecipe RECIPE;
        
        public CraftRecipeTimeToUseEvent(CraftRecipe recipe)
        {
            RECIPE = recipe;
        }
    }
}
