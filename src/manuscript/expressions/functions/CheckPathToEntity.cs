/*
 * Waits until a worker path to the Entity in myVar1 is passable, or until a timeout expires. Each
 * call looks up the entity's "queueForWork" feature and its QueueForWorkAction. It asks
 * WorkerBaseFeature.findPathTo for spots to the entity for that action's actor, and succeeds when
 * a list comes back and isPathPassable accepts it. A missing feature or action, or a blocked path,
 * instead adds deltaTime to myCurrentTimeout. On timeout the script jumps to the label held in the
 * myGoto variable, or logs and finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ni.manuscript.expressions;
using ni.utils.str;
using ni.ee.components;
using ni.ee;
using ni.serialization;
using ni.game.based;
using ni.algo.collection;
using ni.game.logic.features;
using ni.game.logic.actions;
using ni.algo.graph;
using ni.game.spots;
using ni.utils;
using ni.utils.math;
using ni.game.actors;

namespace ni.manuscript.expressions.functions
{
    public class CheckPathToEntity : BinaryFunctionExpression
    {
        public CheckPathToEntity() : base(str_checkPathToEntity) { }

        /// <summary>
        /// Used both as the feature name and as the action type key.
        /// </summary>
        static readonly Str str_queueForWork = Str.create("queueForWork");

        public override IManuscriptExpression create()
        {
            return new CheckPathToEntity();
        }

        private string myGoto;
        private string myTimeout;

        private float myTimeoutFloat;
        private float myCurrentTimeout = 0;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
                serializer.add(str_goto, myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add(str_timeout, myTimeout);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString(str_goto, string.Empty);
            myTimeout = serializer.getString(str_timeout, string.Empty);
            // Milliseconds: empty gives 0, so the first failed call times out; "-1" gives
            // Single.MaxValue; "750" gives 0.75 seconds.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else if (myTimeout == "-1")
            {
                myTimeoutFloat = Single.MaxValue;
            }
            else
            {
                myTimeoutFloat = NIMathUtils.ParseToFloat(myTimeout) / 1000;
            }
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v1 = script.getVar(myVar1);

            Entity entity = v1.getValueAsObject() as Entity;

            if (entity != null)
            {
                // The descriptor component is used without a null check, so the entity is expected
                // to carry one.
                GameObjectDescriptorComponent c = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);

                FeatureBase feature = c.myGameObjectDescriptor.getFeature(str_queueForWork);
                if (feature != null)
                {
                    QueueForWorkAction qA = feature.getActionByType(str_queueForWork) as QueueForWorkAction;
                    if (qA != null)
                    {
                        WorkerBaseFeature targetFeature;
                        List<Node<SpotNode>> spots = WorkerBaseFeature.findPathTo(entity, out targetFeature, qA.myActor);

                        // A null list means no path was found; a found path still has to pass
                        // isPathPassable.
                        if (spots != null && WorkerBaseFeature.isPathPassable(spots))
                        {
                            clear();
                            return true;
                        }
                    }
                }

            }

            // Not satisfied yet: add this frame's time and keep waiting until the limit is
            // reached.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression v = script.getVar(myGoto);
                    clear();
                    // Returns whatever gotoLabel reports for the jump.
                    return script.gotoLabel(v.getValue());
                }
                else
                {
                    Debug.LogError("CheckPathToEntity: cannot find path to object - " + v1.getValue());
                    clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zeroes the wait counter so each run starts fresh.
        /// </summary>
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
