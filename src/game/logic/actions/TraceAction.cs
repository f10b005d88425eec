/*
 * Writes a configured message to the Unity log at error level and completes at once.
 * createInstance starts with an empty message, which loadFromJson then replaces with the message
 * key, defaulting to empty.
 */
using ni.ee;
using ni.game.logic.features;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    public class TraceAction : ActionBase
    {
        private string myMessage;

        public TraceAction(string message = "")
        {
            myMessage = message;
        }

        public override ActionBase createInstance()
        {
            return new TraceAction(string.Empty);
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myMessage = json.getString("message", string.Empty);
        }

        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            Debug.LogError(myMessage);
            complete();
        }
    }
}
