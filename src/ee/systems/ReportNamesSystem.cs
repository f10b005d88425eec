/*
 * On every tick, writes each named entity's name to the Unity console as an error message.
 */
using ni.ee.components;
using UnityEngine;

namespace ni.ee.systems
{
    public class ReportNamesSystem : IteratingSystem
    {
        public ReportNamesSystem() : base(Group.all(typeof(NameComponent)).get()) { }

        protected override void processEntity(Entity entity, float deltaTime)
        {
            var nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
            Debug.LogError("Entity: " + nameComponent.Name);
        }
    }
}
