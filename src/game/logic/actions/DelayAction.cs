/*
 * Delays completion of the action by a fixed or randomized time, by queueing a job on the gameplay
 * processor that calls complete.
 */
using ni.ee;
using ni.game.logic.features;
using ni.serialization;
using ni.@async;

namespace ni.game.logic.actions
{
    public class DelayAction : ActionBase
    {
        /// <summary>
        /// Delay passed to the gameplay processor's queue call; 0 when the json has no time.
        /// </summary>
        private int myTime;
        private int myDeltaTime;

        public DelayAction(int time = 0)
            : base()
        {
            this.myTime = time;
        }

        #region ActionBase implementation
        public override ActionBase createInstance()
        {
            return new DelayAction();
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);

            myTime = json.getInt("time", 0);
            myDeltaTime = json.getInt("deltaTime", 0);
        }

        override public void process(FeatureBase feature, Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // With a deltaTime, the delay is picked between time - deltaTime and time + deltaTime;
            // for example, 1000 and 200 give a value from 800 to 1200.
            if (myDeltaTime != 0)
            {
                Core.gameplayProcessor.randomQueueJob(myTime - myDeltaTime, myTime + myDeltaTime, delegate ()
                {
                    complete();
                }, "delayAction");
            }
            else
            {
                Core.gameplayProcessor.queueJob(myTime, delegate ()
                {
                    complete();
                }, "delayAction");
            }
        }
        #endregion ActionBase implementation
    }
}
