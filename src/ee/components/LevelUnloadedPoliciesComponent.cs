/*
 * Registers a separate component type that reuses PolicyComponent's policy list and apply logic.
 */
namespace ni.ee.components
{

public class LevelUnloadedPoliciesComponent : PolicyComponent
{
    public static int index = ComponentType.getFor(typeof(LevelUnloadedPoliciesComponent)).getIndex();
}
}
