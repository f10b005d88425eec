/*
 * On each tick, calls think() on the brain held by the BrainComponent of every entity that has
 * one.
 */
using ni.ee.components;

namespace ni.ee.systems
{
   public class BrainSystem : IteratingSystem
   {
       public BrainSystem() : base(Group.all(typeof(BrainComponent)).get()) {}

       protected override void processEntity(Entity entity, float deltaTime)
       {
           BrainComponent brainComponent = entity.getComponent<BrainComponent>(BrainComponent.index);
           brainComponent.myBrain.think();
       }

       /// <summary>
       /// Runs one entity outside the normal update loop, passing a zero delta time.
       /// </summary>
       public void _processEntity(Entity entity)
       {
           this.processEntity(entity, 0f);
       }
   }
}
