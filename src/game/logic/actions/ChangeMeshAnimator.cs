/*
 * Switches an entity's mesh animator to a configured sequence and plays it.
 */
using ni.async;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class ChangeMeshAnimator : ActionBase
    {
        private Str mySequence;

        public ChangeMeshAnimator()
        {
        }

        public override ActionBase createInstance()
        {
            return new ChangeMeshAnimator();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            mySequence = json.getStr("sequence");
        }

        public override void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            // The new sequence is set and played only from the stop callback, and complete is
            // called there too, so the action chain waits until stop reports back.
            meshAnimatorComponent.meshAnimator.stop(delegate
            {
                meshAnimatorComponent.meshAnimator.setSequence(mySequence);
                meshAnimatorComponent.meshAnimator.play();
                complete();
            });
        }
    }
}
