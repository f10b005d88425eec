/*
 * Each frame, checks the distance between a bound entity and every entity holding a target role.
 * One action list runs when a distance drops below a threshold, and another when it rises above
 * it. loadFromJson reads the compare mode, target role, blackboard label, threshold and both
 * action lists. bind builds a frame listener for the chosen mode, stores it under the label and
 * registers it with the job processor. A single bMore flag per listener, starting true, makes each
 * list fire on a crossing rather than on every frame. unbind removes the listener and the label.
 */
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.logic.actions;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.features
{
    public class CheckDistanceFeature : FeatureBase
    {
        /// <summary>
        /// Chooses which points are compared: pivots, fromPivot or toPivot; centers and any other
        /// value compare entity positions.
        /// </summary>
        private string myComparePoints;
        
        private Str myToRole;
        /// <summary>
        /// Blackboard key for the frame listener; two features on one entity with the same label
        /// would replace each other's listener on bind.
        /// </summary>
        private Str myLabel;
        private float myDistance;
        /// <summary>
        /// When true, the triggered actions run on the target entity that crossed the threshold;
        /// otherwise they run on the bound entity.
        /// </summary>
        private bool myActWithTo;
        /// <summary>
        /// Both action lists are built once at load and are shared by every entity bound to this
        /// feature.
        /// </summary>
        private ni.algo.collection.AutoArray<ActionBase> myActionsMore = new ni.algo.collection.AutoArray<ActionBase>(8);
        private ni.algo.collection.AutoArray<ActionBase> myActionsLess = new ni.algo.collection.AutoArray<ActionBase>(8);

        public CheckDistanceFeature()
        {
            
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myComparePoints = json.getString("comparePoints", "centers");
            myToRole = json.getStr("to");
            myLabel = json.getStr("label");
            // The configured pixel distance is divided by 100 to get the compared threshold, so
            // 250 gives 2.5.
            myDistance = json.getInt("distanceInPixels") / 100.0f;
            myActWithTo = json.getBool("actWithTo");

            JsonSerializer.Array arr = json.getArray("actionsMore");
            if (arr != null)
            {
                for (int i = 0; i < arr.size(); i++)
                {
                    JsonSerializer data = arr.getItem(i);
                    myActionsMore.add(ActionFabric.loadFromJson(data));
                }
            }
            
            arr = json.getArray("actionsLess");
            if (arr != null)
            {
                for (int i = 0; i < arr.size(); i++)
                {
                    JsonSerializer data = arr.getItem(i);
                    myActionsLess.add(ActionFabric.loadFromJson(data));
                }
            }
        }

        /// <summary>
        /// Returns a per-frame closure for the compare mode. bMore is a local captured by the
        /// closure, so each listener keeps its own crossing state.
        /// </summary>
        private FrameListener createLambda(Entity from)
        {
            // true means the last recorded state is beyond the threshold, so the first frame
            // inside it fires myActionsLess.
            bool bMore = true;
            
            TransformDataComponent tdcFrom = from.getComponent<TransformDataComponent>(TransformDataComponent.index);
            
            switch (myComparePoints)
            {
                case "pivots":
                    return (float elapsed) =>
                    {
                        // The from pivot is read every frame, so it follows the bound entity when
                        // it moves.
                        Vector2 fromPivot = DotsComponent.getDotAbsolutePositionForEntity(from, Dot.strPivot) - tdcFrom.pivot;
                        var toEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                        // With no targets the frame does nothing, and bMore keeps its value.
                        if (toEntities.Count == 0)
                        {
                            return;
                        }
                        
                        // One bMore flag covers all targets in list order. Example: threshold 2.5
                        // and bMore true; a target at distance 1.0 fires myActionsLess and sets
                        // bMore false, and later targets then fire only if farther than 2.5.
                        for (var i = 0; i < toEntities.Count; i++)
                        {
                            var to = toEntities[i];
                            TransformDataComponent tdcTo = to.getComponent<TransformDataComponent>(TransformDataComponent.index);
                            Vector2 toPivot = DotsComponent.getDotAbsolutePositionForEntity(to, Dot.strPivot) - tdcTo.pivot;
                            Vector2 distanceVector = fromPivot - toPivot;

                            // A distance exactly equal to the threshold matches neither branch, so
                            // the state is kept.
                            if (distanceVector.magnitude < myDistance && bMore)
                            {
                                bMore = false;
                                // The empty callback means the frame loop does not wait for the
                                // actions to finish.
                                ActionBase.processAllActions(this, myActionsLess, myActWithTo ? to : from, () => { });
                            }
                            else if (distanceVector.magnitude > myDistance && !bMore)
                            {
                                bMore = true;
                                ActionBase.processAllActions(this, myActionsMore, myActWithTo ? to : from, () => { });
                            }
                        }                        
                    };
                case "fromPivot":
                    return (float elapsed) =>
                    {
                        // Pivot of the bound entity: the absolute pivot dot minus the transform's
                        // pivot offset.
                        Vector2 fromPivot = DotsComponent.getDotAbsolutePositionForEntity(from, Dot.strPivot) - tdcFrom.pivot;
                        var toEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                        if (toEntities.Count == 0)
                        {
                            return;
                        }
                        
                        for (var i = 0; i < toEntities.Count; i++)
                        {
                            var to = toEntities[i];
                            TransformDataComponent tdcTo = to.getComponent<TransformDataComponent>(TransformDataComponent.index);
                            // "fromPivot" compares the from pivot against the target's position.
                            Vector2 distanceVector = fromPivot - tdcTo.positionAsVector2();

                            if (distanceVector.magnitude < myDistance && bMore)
                            {
                                bMore = false;
                                ActionBase.processAllActions(this, myActionsLess, myActWithTo ? to : from, () => { });
                            }
                            else if (distanceVector.magnitude > myDistance && !bMore)
                            {
                                bMore = true;
                                ActionBase.processAllActions(this, myActionsMore, myActWithTo ? to : from, () => { });
                            }
                        }
                    };
                // toPivot compares the bound entity's position against each target's pivot point.
                case "toPivot":
                    return (float elapsed) =>
                    {
                        var toEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                        if (toEntities.Count == 0)
                        {
                            return;
                        }
                        
                        for (var i = 0; i < toEntities.Count; i++)
                        {
                            var to = toEntities[i];
                            TransformDataComponent tdcTo = to.getComponent<TransformDataComponent>(TransformDataComponent.index);
                            // Target pivot, computed the same way as the from pivot: absolute
                            // pivot dot minus the transform's pivot offset.
                            Vector2 toPivot = DotsComponent.getDotAbsolutePositionForEntity(to, Dot.strPivot) - tdcTo.pivot;
                            Vector2 distanceVector = tdcFrom.positionAsVector2() - toPivot;

                            if (distanceVector.magnitude < myDistance && bMore)
                            {
                                bMore = false;
                                ActionBase.processAllActions(this, myActionsLess, myActWithTo ? to : from, () => { });
                            }
                            else if (distanceVector.magnitude > myDistance && !bMore)
                            {
                                bMore = true;
                                ActionBase.processAllActions(this, myActionsMore, myActWithTo ? to : from, () => { });
                            }
                        }
                    };
                // Unknown comparePoints values fall back to this position-to-position check.
                case "centers":
                default:
                    return (float elapsed) =>
                    {
                        var toEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                        if (toEntities.Count == 0)
                        {
                            return;
                        }
                        
                        for (var i = 0; i < toEntities.Count; i++)
                        {
                            var to = toEntities[i];
                            TransformDataComponent tdcTo = to.getComponent<TransformDataComponent>(TransformDataComponent.index);
                            // Both positions are read fresh each frame, so movement on either side
                            // is tracked.
                            Vector2 distanceVector = tdcFrom.positionAsVector2() - tdcTo.positionAsVector2();

                            if (distanceVector.magnitude < myDistance && bMore)
                            {
                                bMore = false;
                                ActionBase.processAllActions(this, myActionsLess, myActWithTo ? to : from, () => { });
                            }
                            else if (distanceVector.magnitude > myDistance && !bMore)
                            {
                                bMore = true;
                                ActionBase.processAllActions(this, myActionsMore, myActWithTo ? to : from, () => { });
                            }
                        }
                    };
            }
        }
        
        public override void bind(Entity entity)
        {
            base.bind(entity);
            BlackboardComponent bbcomp = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

            // Any listener already stored under this label is taken off the job processor first,
            // so at most one runs per entity and label.
            FrameListener fl = bbcomp.myBlackboard[myLabel] as FrameListener;

            if (fl != null)
            {
                Core.jobProcessor.removeFramesListener(fl);
            }

            // A rebind creates a fresh closure, which resets bMore to true.
            fl = createLambda(entity);
            // Storing the listener under the label lets unbind and a later bind find this exact
            // instance.
            bbcomp.myBlackboard[myLabel] = fl;
            Core.jobProcessor.addFramesListener(fl);
        }

        public override void unbind(Entity entity)
        {
            base.unbind(entity);
            BlackboardComponent bbcomp = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            // Removing the listener stops the per-frame checks for this entity before the label is
            // cleared.
            Core.jobProcessor.removeFramesListener(bbcomp.myBlackboard[myLabel] as FrameListener);
            bbcomp.myBlackboard.Remove(myLabel);
        }
    }
}
