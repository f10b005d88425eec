/*
 * Holds one flag, gameplayTime, that starts as false and goes back to false on reset.
 */
namespace ni.ee.components
{
    public class TimeManagerComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TimeManagerComponent)).getIndex();

        public bool gameplayTime = false;

        ////////////////////////////////////////
        // METHODS
        ////////////////////////////////////////
        public override void _sys_reset()
        {
            gameplayTime = false;
        }
    }
}
