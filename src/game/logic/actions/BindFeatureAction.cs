/*
 * Finds a named feature on the entity's descriptor and unbinds the entity from it, then binds it
 * again when the JSON action was 'bindFeature'.
 */
using ni.async;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class BindFeatureAction : ActionBase
    {
        private Str myFeatureName;
        private bool myIsBind = true;
        
        public BindFeatureAction()
        {
        }

        public override ActionBase createInstance()
        {
            return new BindFeatureAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            // Any other action name, such as 'unbindFeature', makes this an unbind.
            if (json.getString("action", string.Empty) == "bindFeature") myIsBind = true;
            else myIsBind = false;
            myFeatureName = json.getStr("featureName");
        }

        public override void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (component != null)
            {
                FeatureBase featureBase = component.myGameObjectDescriptor.getFeature(myFeatureName);
                if (featureBase != null)
                {
                    // Unbinding comes first in both cases, so a bind always starts from an unbound
                    // state. A missing component or feature skips this step, and the action still
                    // completes.
                    featureBase.unbind(entity);
                    if (myIsBind)
                    {
                        featureBase.bind(entity);
                    }
                }
            }
            complete();
        }
    }
}
