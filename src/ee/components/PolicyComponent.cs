/*
 * Keeps a list of entity policies and applies them to an entity; subclasses give the component its
 * own index.
 */
using ni.algo.collection;
using ni.ee.policies;


namespace ni.ee.components
{

public class PolicyComponent : EntityComponent
{
    public AutoArray<EntityPolicy> myPolicies = new AutoArray<EntityPolicy>(8);

    ////////////////////////////////////////
    //public methods
    ////////////////////////////////////////
    public void apply(Entity entity)
    {
        // Policies run in list order, each on the same entity.
        for (int i = 0; i < myPolicies.size(); i++)
        {
            myPolicies[i].apply(entity);
        }
    }

    public override void _sys_reset()
    {
        myPolicies.clear();
    }
}
}
