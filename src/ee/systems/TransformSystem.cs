/*
 * On each tick, passes the Unity transform from TransformComponent to the entity's
 * TransformDataComponent through _system_setUpdateTransform, for every entity with both
 * components.
 */
using ni.ee.components;

namespace ni.ee.systems
{
   public class TransformSystem : IteratingSystem
   {
       public TransformSystem() : base(Group.all(typeof(TransformComponent), typeof(TransformDataComponent)).get()) {}

       protected override void processEntity(Entity entity, float deltaTime)
       {
           TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
           TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
           transformDataComponent._system_setUpdateTransform(transformComponent.myTransform);
       }
   }
}
