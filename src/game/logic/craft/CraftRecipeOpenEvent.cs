using ni.events;

namespace ni.game.logic.craft
{
    /// <summary>
    /// Carries the name of a recipe opened by the user.
    /// </summary>
    public class CraftRecipeOpenEvent : AbstractEvent
    {
        public string myCraftRecipeName;
        
        public CraftRecipeOpenEvent(string craftRecipeName)
        {
            myCraftRecipeName = craftRecipeName;
        }
    }
}
