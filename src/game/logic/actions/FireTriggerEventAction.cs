/*
 * Fires a TriggerCompletedEvent with a configured event name and message one job after the action
 * runs. The action completes immediately, without waiting for the event.
 */
using ni.game.logic.features;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    #region event

    public class FireTriggerEventAction : ActionBase
    {
        /// <summary>
        /// Event name and message passed unchanged into TriggerCompletedEvent; empty when absent
        /// from the json.
        /// </summary>
        private string myEvent;
        private string myMessage;

        public FireTriggerEventAction()
            : base()
        { }

        #region ActionBase implementation
        /// <summary>
        /// The copy carries both the event and the message.
        /// </summary>
        public override ActionBase createInstance()
        {
            return new FireTriggerEventAction()
            {
                myEvent = this.myEvent,
                myMessage = this.myMessage,
            };
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myEvent = json.getString("event", string.Empty);
            myMessage = json.getString("message", string.Empty);
        }

        override public void process(FeatureBase feature, ni.ee.Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // задержка — нужна чтобы назначенные на этот ивент объекты успели повиснуть его листнерами
            Core.jobProcessor.queueJob(0, delegate ()
            {
                // к этому моменту взведен trigger component следующего или текущего уровня, нужно, чтобы для текущего это сработало
                Core.eventRouter.fireEvent(new TriggerCompletedEvent(myEvent, myMessage));
            }, "FireTriggerEventAction");

            // complete runs before the queued job, so later actions start before the trigger event
            // is delivered.
            complete();
        }
        #endregion ActionBase implementation
    }

    #endregion Event
}
