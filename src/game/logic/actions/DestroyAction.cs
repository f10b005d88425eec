/*
 * Removes an entity from the game, optionally after a removal animation. process cancels any work
 * queued on the entity, unbinds it from its descriptor, and drops it from the name registry right
 * away. It then chooses by myAnimation between a removal tween, the animator's 'out' stop, or
 * immediate removal, and in each case doAction does the final removal. The action's complete is
 * called without waiting for that removal.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using ni.events;
using ni.game.spawning;

namespace ni.game.logic.actions
{
    public class DestroyAction : ActionBase
    {
        /// <summary>
        /// Selects the removal style: 'destroyTween', 'out', or anything else for immediate
        /// removal.
        /// </summary>
        public string myAnimation;

        public DestroyAction()
            : base()
        { }

        #region ActionBase implementation
        private static readonly Str str_queueForWork = Str.create("queueForWork");
        private static readonly Str str_destroyTween = Str.create("destroyTween");

        public override ActionBase createInstance()
        {
            return new DestroyAction();
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myAnimation = json.getString("animation", null);
        }

        override public void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            //Stop if unit is working
            GameObjectDescriptorComponent gdc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            // The queueForWork feature is looked up to find the actor whose work on this entity
            // must be cancelled.
            FeatureBase fb = gdc.myGameObjectDescriptor.getFeature(str_queueForWork);
            if (fb != null)
            {
                QueueForWorkAction qAction = fb.getActionByType(str_queueForWork) as QueueForWorkAction;
                if (qAction != null)
                {
                    UnitWorkQueue.cancelWorkOnItem(entity, qAction.myActor);
                }
            }

            if (gdc != null)
                gdc.myGameObjectDescriptor.unbind(entity);

            NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
            // Marking and removal from the name registry happen before any animation, so name
            // lookups stop finding the entity while it animates out.
            nameComponent.MarkedAsDestroyed = true;
            NameComponent.removeEntity(nameComponent.Name, entity);

            if (myAnimation == "destroyTween")
            {
                ITween tween = TweenEffects.removeEntityEffect(entity, true);
                if (tween != null)
                {
                    // The entity is removed only when the tween ends. If removeEntityEffect
                    // returns no tween, it is removed at once.
                    tween.setTweenCompletedDelegate(delegate ()
                    {
                        doAction(entity);
                    });
                    tween.rewind();
                    TweenEngine.addTween(tween);

                    TweenComponent tcomp = entity.getComponent<TweenComponent>(TweenComponent.index);
                    // Registered under 'destroyTween' in the entity's TweenComponent.
                    tcomp.addTween(str_destroyTween, tween);
                }
                else
                {
                    doAction(entity);
                }
            }
            else if (myAnimation == "out")
            {
                MeshAnimatorComponent macomp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                macomp.meshAnimator.stop(delegate ()
                {
                    doAction(entity);
                });
            }
            else
            {
                doAction(entity);
            }

            complete();
        }
        #endregion ActionBase implementation

        /// <summary>
        /// Final removal: applies the entity's level-unloaded policies, if it has any, before
        /// removing it from the entity engine. A null entity is ignored.
        /// </summary>
        public void doAction(Entity entity)
        {
            if (entity != null)
            {
                LevelUnloadedPoliciesComponent lupcomp = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                if (lupcomp != null)
                    lupcomp.apply(entity);

                Core.entityEngine.removeEntity(entity);
            }
        }
    }
}
