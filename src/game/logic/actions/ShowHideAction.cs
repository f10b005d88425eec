/*
 * Activates or deactivates the entity's Unity GameObject, with the direction fixed at construction
 * and copied by createInstance. An entity without a TransformComponent is left alone but still
 * completes.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;

namespace ni.game.logic.actions
{
    public class ShowHideAction : ActionBase
    {
        private bool myShow;

        public ShowHideAction(bool show)
        {
            myShow = show;
        }

        public override ActionBase createInstance()
        {
            return new ShowHideAction(myShow);
        }

        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            TransformComponent tc = entity.getComponent<TransformComponent>(TransformComponent.index);

            if (tc != null)
            {
                tc.myTransform.gameObject.SetActive(myShow);
            }

            complete();
        }
    }
}
