/*
 * Runs a feature's actions automatically when its cost condition changes. On bind, a Listener
 * registers a value listener on every logic-manager variable named in the cost list and stores
 * itself in the entity's blackboard. Each value change rechecks canDoActions. The actions run when
 * the check passes, or, with revert set, when it fails. bind first tears down any listener already
 * stored for the entity, and unbind removes both the value listeners and the blackboard entry.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic.features
{
    public class AutoCheckCostFeature : FeatureBase
    {
        class Listener
        {
            private AutoCheckCostFeature myFeature;
            private Entity myEntity;
            
            /// <summary>
            /// One unbind delegate per cost variable, each removing the listener id it registered.
            /// </summary>
            private List<async.VoidDelegate> myUnbinders = new List<async.VoidDelegate>();

            public Listener(AutoCheckCostFeature feature, Entity entity)
            {
                myFeature = feature;
                myEntity = entity;

                List<CalcVarBase> costs = myFeature.getCost();

                for (int i = 0; i < costs.Count; i++)
                {
                    CalcVarBase cvb = costs[i];

                    // The listener goes on the logic manager's variable, not on the cost entry
                    // cvb (a copy), and unbinding takes it off that same variable.
                    CalcVarBase variable = Core.logicManager.getVariable(cvb.getName());
                    ulong id = variable.addValueListener(listener);
                    myUnbinders.Add(() =>
                    {
                        variable.removeValueListener(id);
                    });
                }
                
                // The condition is also checked once at construction, so a state that already
                // holds triggers the actions on bind without waiting for a change.
                bool canDoAction = myFeature.canDoActions();
                
                if (!myFeature.myIsRevertCondition && canDoAction)
                {
                    myFeature.doActions(myEntity);
                }
                else if (myFeature.myIsRevertCondition && !canDoAction)
                {
                    myFeature.doActions(myEntity);
                }
            }

            /// <summary>
            /// Fires on every value change while the condition holds, not only when it first
            /// becomes true, so repeated changes can run the actions repeatedly.
            /// </summary>
            public void listener(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
            {
                if (!myFeature.myIsRevertCondition && myFeature.canDoActions())
                {
                    myFeature.doActions(myEntity);
                }
                else if (myFeature.myIsRevertCondition && !myFeature.canDoActions())
                {
                    myFeature.doActions(myEntity);
                }
            }
            
            public void unbind()
            {
                if (myUnbinders != null)
                {
                    for (int i = 0; i < myUnbinders.Count; i++)
                    {
                        myUnbinders[i]();
                    }
                }
            }
        }

        private static readonly Str str_AutoCheckCostFeatureData = Str.create("AutoCheckCostFeatureData");
        private bool myIsRevertCondition;

        public AutoCheckCostFeature()
        {
            
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            // With revert, the actions run when the cost cannot be met instead of when it can.
            myIsRevertCondition = json.getBool("revert");
        }

        public override void bind(Entity entity)
        {
            base.bind(entity);
            BlackboardComponent bbcomp = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

            // An old listener replaced without unbinding would keep its value listeners attached
            // to the variables.
            Listener li = bbcomp.myBlackboard[str_AutoCheckCostFeatureData] as Listener;

            if (li != null)
            {
                li.unbind();
            }

            bbcomp.myBlackboard[str_AutoCheckCostFeatureData] = new Listener(this, entity);
        }

        public override void unbind(Entity entity)
        {
            base.unbind(entity);
            BlackboardComponent bbcomp = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

            Listener li = bbcomp.myBlackboard[str_AutoCheckCostFeatureData] as Listener;

            if (li != null)
            {
                li.unbind();
                bbcomp.myBlackboard.Remove(str_AutoCheckCostFeatureData);
            }
        }
    }
}
