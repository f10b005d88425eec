/*
 * Applies the level-unloaded policies of every entity carrying LevelUnloadedPoliciesComponent,
 * then deletes all such entities from the global entity engine.
 */
using ni.ee.components;

namespace ni.ee.systems
{
   public class LevelUnloadedPolicySystem : OnceIteratingSystem
   {
       public LevelUnloadedPolicySystem() : base(Group.all(typeof(LevelUnloadedPoliciesComponent)).get()) {}

       override public void update(float deltaTime)
       {
           // Policies must be applied before the entities are removed, and base.update also
           // switches this system off afterwards.
           base.update(deltaTime);
           Core.entityEngine.removeAllEntities(Group.all(typeof(LevelUnloadedPoliciesComponent)).get());
       }

       protected override void processEntity(Entity entity, float deltaTime)
       {
           LevelUnloadedPoliciesComponent unloadPolicies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
           unloadPolicies.apply(entity);
       }
   }
}
