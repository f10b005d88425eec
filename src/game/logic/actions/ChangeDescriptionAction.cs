/*
 * Sets the description text of the entity's 'queueForWork' feature to the configured value.
 */
using ni.async;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class ChangeDescriptionAction : ActionBase
    {
        private Str myDescription;
        
        private static readonly Str str_queueForWork = Str.create("queueForWork");
        
        public ChangeDescriptionAction()
        {
        }

        public override ActionBase createInstance()
        {
            return new ChangeDescriptionAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myDescription = json.getStr("description");
        }

        /// <summary>
        /// The feature changed is always the one named 'queueForWork' on the entity's descriptor,
        /// not the feature passed in. A missing component or feature leaves everything unchanged,
        /// and the action still completes.
        /// </summary>
        public override void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (component != null)
            {
                FeatureBase queueForWorkFeature = component.myGameObjectDescriptor.getFeature(str_queueForWork);
                if (queueForWorkFeature != null)
                {
                    queueForWorkFeature.setDescription(myDescription.String);
                }
            }
            complete();
        }
    }
}
