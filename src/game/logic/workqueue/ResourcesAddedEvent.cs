/*
 * An event that names an entity and the resource variables credited to it; UnitWorkQueue fires it
 * on refunds and when a worker parks with bagged resources.
 */
using System.Collections.Generic;
using ni.ee;
using ni.events;
using ni.utils.calc;

namespace ni.game.logic.workqueue
{
    public class ResourcesAddedEvent : AbstractEvent
    {
        public List<CalcVarBase> RESOURCES;
        public Entity ENTITY;

        public ResourcesAddedEvent(Entity entity, List<CalcVarBase> resources)
        {
            ENTITY = entity;
            RESOURCES = resources;
        }
    }
}
