/*
 * Renames the entity to the 'objName' value read by ActionBase, then calls bindEntity on it again
 * through the descriptor manager.
 */
using ni.async;
using ni.ee.components;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class ChangeObjName : ActionBase
    {
        public ChangeObjName()
        {
        }

        public override ActionBase createInstance()
        {
            return new ChangeObjName();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
        }

        public override void process(ni.game.logic.features.FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // With an empty or missing objName the entity keeps its name and is not bound again,
            // but the action still completes.
            if (!Str.isNullOrEmpty(myObjName))
            {
                NameComponent nameComp = entity.getComponent<NameComponent>(NameComponent.index);
                nameComp.setName(entity, myObjName);
                Core.gameObjectDescriptorManager.bindEntity(entity);
            }
            complete();
        }
    }
}
