/*
 * An action that hands an entity to a work queue through an event, then lets a right click on the
 * entity's mesh cancel that work. loadFromJson fills the actor, sequence, finish sequence, time
 * and result fields. process fires AddEntityToQueueEvent, adds a collider to the mesh animator and
 * installs a right-click handler. The completion callback runs at once, before any queued work
 * happens, so a chain of actions moves on while the entity waits in the queue.
 */
using ni.animation.mesh;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class QueueForWorkAction : ActionBase
    {
        public Str myActor;
        public Str myActorSequence;
        public Str myActorSequenceOnFinish;
        public int myWorkTime;
        public string myResult;

        public QueueForWorkAction() { }

        public override ActionBase createInstance()
        {
            return new QueueForWorkAction();
        }
        
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myActor = json.getStr("actor");
            myActorSequence = json.getStr("actorSequence");
            myActorSequenceOnFinish = json.getStr("actorSequenceOnFinish");
            myWorkTime = json.getInt("time");
            myResult = json.getString("result", string.Empty);
        }
        
        public override void process(FeatureBase feature, ni.ee.Entity entityToWorkOn, ni.async.VoidDelegate complete)
        {
            base.process(feature, entityToWorkOn, complete);
            
            // The as cast yields null when feature is some other feature type, and that null goes
            // into the event.
            Core.eventRouter.fireEvent(new AddEntityToQueueEvent(feature as QueueForWorkFeature, this, entityToWorkOn));
            
            MeshAnimatorComponent mac = entityToWorkOn.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator ma = mac.meshAnimator;
            ma.addCollider();
            ma.setRBClickListener(() =>
            {
                // On right click the cancel event goes out first. Then up to two ActionEvents
                // follow, one tagged with the entity's object type and one with its name, and each
                // is sent only when that value is non-empty.
                Core.eventRouter.fireEvent(new CancelWorkOnItemEvent(this, entityToWorkOn));
                
                SerializerComponent serializerComponent = entityToWorkOn.getComponent<SerializerComponent>(SerializerComponent.index);
                if (serializerComponent != null && !Str.isNullOrEmpty(serializerComponent.mySerializer.getObjectType()))
                {
                    string type = serializerComponent.mySerializer.getObjectType();
                    Core.eventRouter.fireEvent(new gameresources.events.ActionEvent("RbuttonClick:EntityWithType_"+type));    
                }
                
                NameComponent nameComponent = entityToWorkOn.getComponent<NameComponent>(NameComponent.index);
                if (nameComponent != null && !Str.isNullOrEmpty(nameComponent.Name))
                {
                    string name = nameComponent.Name;
                    Core.eventRouter.fireEvent(new gameresources.events.ActionEvent("RbuttonClick:EntityWithName_"+name));
                }
                
                // Clearing the listener inside its own handler makes it fire at most once for each
                // process call.
                ma.setRBClickListener(null);
            });
            
            complete();
        }
    }
}
