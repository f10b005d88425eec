/*
 * An event that names an entity and the resource variables spent on it; UnitWorkQueue fires it
 * when an item is queued and its cost is paid.
 */
using System.Collections.Generic;
using ni.ee;
using ni.events;
using ni.utils.calc;

namespace ni.game.logic.workqueue
{
    public class ResourcesRemovedEvent : AbstractEvent
    {
        public List<CalcVarBase> RESOURCES;
        public Entity ENTITY;

        public ResourcesRemovedEvent(Entity entity, List<CalcVarBase> resources)
        {
            ENTITY = entity;
            RESOURCES = resources;
        }
    }
}
