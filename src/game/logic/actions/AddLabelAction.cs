/*
 * Adds a configured label to the entity's LabelComponent and then fires an AddLabelActionEvent
 * carrying the label and the entity.
 */
using ni.async;
using ni.ee.components;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class AddLabelActionEvent : AbstractEvent
    {
        public ni.ee.Entity entity;
        public Str label;
        
        public AddLabelActionEvent(Str label, ni.ee.Entity entity)
        {
            this.label = label;
            this.entity = entity;
        }
    }

    public class AddLabelAction : ActionBase
    {
        private Str myLabel;

        public AddLabelAction()
        {
        }

        /// <summary>
        /// Copies the label from the prototype, though loadFromJson then replaces it with the
        /// 'label' value.
        /// </summary>
        public override ActionBase createInstance()
        {
            return new AddLabelAction
            {
                myLabel = myLabel
            };
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myLabel = json.getStr("label");
        }

        public override void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            LabelComponent labelComponent = entity.getComponent<LabelComponent>(LabelComponent.index);
            labelComponent.addLabel(entity, myLabel);
            // Completion is signalled before the event is fired, so a zero-delay job for the next
            // action may already be queued when listeners run.
            complete();
            Core.eventRouter.fireEvent(new AddLabelActionEvent(myLabel, entity));
        }
    }
}
