/*
 * Holds two actions that fire events. FireEventAction raises a named event with string parameters
 * one job later, and only 'BoosterEvent' is handled. FireEventFromTagAction looks up a tag in the
 * entity's TagsComponent and immediately fires a TagEvent carrying that tag's value. Both call
 * complete without waiting for listeners.
 */
using System;
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.math;
using UnityEngine;

namespace ni.game.logic.actions
{
    #region CreateEvent
    public class FireEventAction : ActionBase
    {
        private string myEvent;
        private string myParameter1;
        private string myParameter2;

        #region ActionBase implementation
        public FireEventAction()
            : base()
        {
        }

        /// <summary>
        /// The copy carries over myEvent only; its parameters are set when loadFromJson runs on it.
        /// </summary>
        public override ActionBase createInstance()
        {
            return new FireEventAction()
            {
                myEvent = this.myEvent,
            };
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myEvent = json.getString("event", string.Empty);
            myParameter1 = json.getString("parameter1", string.Empty);
            myParameter2 = json.getString("parameter2", string.Empty);
        }

        override public void process(FeatureBase feature, ni.ee.Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // The job is queued with delay 0 and complete runs before it, so the event fires after
            // this action has already completed.
            Core.jobProcessor.queueJob(0, delegate ()
            {
                // Any other event name does nothing.
                switch (myEvent)
                {
                    case "BoosterEvent":
                        bool enabled;
                        // parameter2 is parsed as a bool. If parsing fails, the booster event is
                        // sent with enabled set to true.
                        if (NIMathUtils.TryParse(myParameter2, out enabled))
                        {
                            Core.eventRouter.fireEvent(new BoosterEvent(myParameter1, enabled));
                        }
                        else
                        {
                            Core.eventRouter.fireEvent(new BoosterEvent(myParameter1, true));
                        }
                        break;
                }
            }, "FireEventAction");   // задержка — нужна чтобы назначенные на этот ивент объекты успели повиснуть его листнерами

            complete();
        }
        #endregion ActionBase implementation
    }

    #endregion Event

    #region TagEvent
    /// <summary>
    /// Event carrying a tag key and its value, fired by FireEventFromTagAction.
    /// </summary>
    public class TagEvent : AbstractEvent
    {
        public string myTag;
        public string myEvent;

        public TagEvent(string tag, string value) : base()
        {
            this.myTag = tag;
            this.myEvent = value;
        }
    }

    public class FireEventFromTagAction : ActionBase
    {
        private string myTag;

        #region ActionBase implementation
        public FireEventFromTagAction()
            : base()
        {
        }

        public override ActionBase createInstance()
        {
            return new FireEventFromTagAction()
            {
                myTag = this.myTag,
            };
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myTag = json.getString("tag", string.Empty);
        }

        override public void process(FeatureBase feature, ni.ee.Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);


            ni.ee.components.TagsComponent tagsComponent = entity.getComponent<ni.ee.components.TagsComponent>(ni.ee.components.TagsComponent.index);
            if (tagsComponent != null)
            {
                // myTags is a ';'-separated list of 'key=value' or bare 'key' entries. For
                // 'color=red;boss', tag color gives value red and tag boss gives value boss,
                // because a bare key is its own value.
                string[] tags = tagsComponent.myTags.Split(';');
                for (int n = 0; n < tags.Length; ++n)
                {
                    string[] pair = tags[n].Split('=');
                    string key = pair[0];
                    // Any piece count other than 2 uses the key as the value, so 'a=b=c' gives
                    // value a.
                    string value = pair.Length == 2 ? pair[1] : pair[0];

                    // Only the first matching entry fires, and the event is sent synchronously,
                    // unlike in FireEventAction.
                    if (key == myTag)
                    {
                        Core.eventRouter.fireEvent(new TagEvent(key, value));
                        // Once a tag is found this completes the action and returns.
                        complete();
                        return;
                    }
                }
            }

            // Reached when the entity has no TagsComponent or no entry matches; the action still
            // completes.
            Debug.LogError("Tag '" + myTag + "' not found for object named");
            complete();
        }
        #endregion ActionBase implementation
    }

    #endregion Tag
}
