/*
 * Turns a deserialized calculation condition into game events: while listening, every notification
 * from the condition fires a TriggerEvent, and a condition that checks true queues its Trigger in
 * a shared static list. A periodic call to syncCheckTriggers waits until both logic managers are
 * idle, re-checks each queued trigger and fires a TriggerCompletedEvent for those still satisfied.
 * unSerialize must run before startListen or stopListen, because it is the only place myCondition
 * is created.
 */
using System;
using ni.utils.calc;
using ni.utils.str;
using ni.serialization;
using System.Collections.Generic;

namespace ni.game.logic
{
    public class TriggerCompletedEvent : ni.events.AbstractEvent
    {
        public string TRIGGER_ACTION;
        public object myParameter;

        public TriggerCompletedEvent(string triggerAction, object parameter = null)
        {
            TRIGGER_ACTION = triggerAction;
            myParameter = parameter;
        }
    }

    public class TriggerEvent : ni.events.AbstractEvent
    {
        public string TRIGGER_ACTION;
        public ICalcCondition TRIGGER_SUB_CONDITION;

        public TriggerEvent(string triggerAction, ICalcCondition condition)
        {
            TRIGGER_ACTION = triggerAction;
            TRIGGER_SUB_CONDITION = condition;
        }
    }

    public class Trigger : ISerializable
    {
        private LogicManager myLogicManager;
        private ICalcCondition myCondition;
        private string myAction;
        private bool myUnlistenAfterCompleted;
        private string myOp;
        private object myParameter;

        /// <summary>
        /// Static, so triggers of every LogicManager share one pending list; startListen adds each
        /// trigger at most once.
        /// </summary>
        private static List<Trigger> triggersToCheck = new List<Trigger>();

        public Trigger(LogicManager logicManager)
        {
            myLogicManager = logicManager;
        }

        public void startListen()
        {
            myCondition.startListen(
                (ICalcCondition condition) => {

                    Core.eventRouter.fireEvent(new TriggerEvent(myAction, condition));

                    if (myCondition.check() && triggersToCheck.IndexOf(this) == -1)
                    {
                        triggersToCheck.Add(this);
                    }
                });
        }

        public static void syncCheckTriggers()
        {
            if (triggersToCheck.Count == 0)
            {
                return;
            }

            // Completion waits while either manager still has calculation work, so conditions are
            // judged only on settled values.
            bool isLogicFinished = Core.logicManager.isIdle() && Core.globalLogicManager.isIdle();

            if (!isLogicFinished)
            {
                return;
            }

            // Walking backwards lets RemoveAt(i) drop an entry without skipping the next; triggers
            // whose condition turned false stay queued for later calls.
            for (int i = triggersToCheck.Count - 1; i >= 0; i--)
            {
                Trigger trigger = triggersToCheck[i];
                if (trigger.myCondition.check())
                {
                    if (trigger.myUnlistenAfterCompleted)
                    {
                        trigger.myCondition.stopListen();
                    }

                    Core.eventRouter.fireEvent(new TriggerCompletedEvent(trigger.myAction, trigger.myParameter));
                    triggersToCheck.RemoveAt(i);
                }
            }
        }

        public void stopListen()
        {
            myCondition.stopListen();
        }

        public void serialize(JsonSerializer serializer)
        {
            serializer.add("action", myAction);
            myCondition.serialize(serializer);
            if (myUnlistenAfterCompleted)
            {
                // Written only when true, matching the false default read back in unSerialize.
                serializer.add("unlistenAfterCompleted", myUnlistenAfterCompleted);
            }
            if (myParameter != null)
            {
                // Stored as its ToString text and read back as a string, so a non-string parameter
                // does not come back as its original type.
                serializer.add("parameter", myParameter.ToString());
            }
        }

        public void unSerialize(JsonSerializer serializer)
        {
            myOp = serializer.getString("op");
            // The "op" field picks which condition type the fabric creates, before that condition
            // reads its own fields.
            myCondition = CalcConditionFabric.create(myLogicManager, myOp);
            myCondition.unSerialize(serializer);
            
            myAction = serializer.getString("action");
            myUnlistenAfterCompleted = serializer.getBool("unlistenAfterCompleted", false);
            myParameter = serializer.getString("parameter", null);
        }

        public void setParameter(object parameter)
        {
            myParameter = parameter;
        }

        public object getParameter()
        {
            return myParameter;
        }

        public string getAction()
        {
            return myAction;
        }

        public string getOp()
        {
            return myOp;
        }

        public ICalcCondition getCondition()
        {
            return myCondition;
        }
    }
}
