/*
 * Stops the entity's mesh animator and waits for the animator's stop callback before completing,
 * so the next action in a chain waits for the stop. loadFromJson reads only the base fields.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;

namespace ni.game.logic.actions
{
    public class StopMeshAnimator : ActionBase
    {
        public StopMeshAnimator() { }

        public override ActionBase createInstance()
        {
            return new StopMeshAnimator();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
        }


        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            
            mac.meshAnimator.stop(() =>
            {
                complete();
            });
        }
    }
}
