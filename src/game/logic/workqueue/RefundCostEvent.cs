/*
 * An event that carries a list of resource variables; UnitWorkQueue fires it with an item's cost
 * when work on that item is cancelled.
 */
using System.Collections.Generic;
using ni.events;
using ni.utils.calc;

namespace ni.game.logic.workqueue
{
    public class RefundCostEvent : AbstractEvent
    {
        public List<CalcVarBase> RESOURCES;

        public RefundCostEvent(List<CalcVarBase> resources)
        {
            RESOURCES = resources;
        }
    }
}
