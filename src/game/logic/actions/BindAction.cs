/*
 * Binds the entity through the game object descriptor manager, or unbinds it from its own
 * descriptor, depending on whether the JSON action name was 'bind'.
 */
using ni.async;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;

namespace ni.game.logic.actions
{
    public class BindAction : ActionBase
    {
        private bool myIsBind = true;
        
        public BindAction()
        {
        }

        public override ActionBase createInstance()
        {
            return new BindAction();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            // Any other action value, including 'unbind' or a missing key, turns the action into
            // an unbind.
            if (json.getString("action", string.Empty) == "bind") myIsBind = true;
            else myIsBind = false;
        }

        public override void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            log.info($"Process BindAction: myIsBind = {myIsBind}, feature name: {feature.getName().String}");
            base.process(feature, entity, complete);

            if (myIsBind)
            {
                Core.gameObjectDescriptorManager.bindEntity(entity);
            }
            else
            {
                // Without a descriptor component the unbind step does nothing, and complete is
                // still called.
                GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                component?.myGameObjectDescriptor.unbind(entity);
            }
            
            complete();
        }
    }
}
