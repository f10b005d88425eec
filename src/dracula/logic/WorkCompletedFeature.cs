/*
 * A feature that, once its actions finish, tracks completed builds and upgrades. It increments the
 * build3in1minute logic variable whenever three of them complete within 60 seconds of real time.
 */
using ni;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.algo.collection;
using ni.utils.str;
using ni.utils;
using ni.@async;
using ni.events;
using ni.edd;
using ni.edd.storage;
using ni.game.based;
using UnityEngine;
using ni.game.gameresources.events;
using ni.game.logic.features;
using ni.game.logic.ui;
using ni.time;
using ni.utils.math;
using ni.utils.calc;
using ni.game.logic.time;
using ni.compatible;
using ni.problems.feedback;

namespace dracula.logic
{
    public class WorkCompletedFeature : FeatureBase
    {
        /// <summary>
        /// Real times of the last three build or upgrade completions, oldest first, shared by all
        /// instances. Starting at float.MinValue keeps the first two completions from counting,
        /// because the newest time minus MinValue is far above 60.
        /// </summary>
        static float myTime0 = float.MinValue;
        static float myTime1 = float.MinValue;
        static float myTime2 = float.MinValue;
        
        private readonly static Str strBuild3in1minute = Str.create("build3in1minute");

        public WorkCompletedFeature() : base()
        {
        }
        
        public override void doActions(Entity entity, VoidDelegate completed = null)
        {
            // A no-op stands in for a null callback so onCompleted can call it unconditionally.
            if (completed == null)
            {
                completed = new VoidDelegate(() => {});
            }
            
            VoidDelegate onCompleted = delegate()
            {
                // The caller's callback runs before the timing bookkeeping.
                completed();

                ni.ee.components.GameObjectDescriptorComponent gameObjectDescriptorComponent = entity.getComponent<ni.ee.components.GameObjectDescriptorComponent>(ni.ee.components.GameObjectDescriptorComponent.index);
                if (gameObjectDescriptorComponent != null)
                {
                    bool isBuilding;
                    bool isUpgrade;
                    DraculaLevel.isBuildingForRepairOrUpgrade(gameObjectDescriptorComponent.myGameObjectDescriptor.getName().String, out isBuilding, out isUpgrade);
                    if (isBuilding || isUpgrade)
                    {
                        myTime0 = myTime1;
                        myTime1 = myTime2;
                        myTime2 = ni.time.TimeManager.getRealtimeSinceStartup(true);
                        
                        // Example: completions at 10, 30 and 65 give 65 - 10 = 55, so the variable
                        // is increased. A fourth at 80 gives 80 - 30 = 50 and increases it again.
                        float deltaTime = myTime2 - myTime0;
                        if (deltaTime <= 60f)
                        {
                            CalcVarBase varBuild3in1minute = Core.logicManager.getVariable(strBuild3in1minute);
                            varBuild3in1minute.inc(1);
                        }
                    }
                }
            };
            
            base.doActions(entity, onCompleted);
        }
    }
}
