/*
 * Stores an entity's tags as one string; the field starts as null and reset sets it to
 * string.Empty.
 */
namespace ni.ee.components
{
    public class TagsComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TagsComponent)).getIndex();

        public string myTags;

        ////////////////////////////////////////
        // METHODS
        ////////////////////////////////////////
        public override void _sys_reset()
        {
            myTags = string.Empty;
        }
    }
}
