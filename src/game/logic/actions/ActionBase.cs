/*
 * Base of the data-driven actions: each action is configured from JSON, runs through process, and
 * reports completion by calling the delegate it is given. Before any subclass work, process writes
 * key=value pairs from the 'blackboard' setting into the entity's BlackboardComponent.
 * processAllActions runs a list of actions one after another, queueing each next action as a
 * zero-delay job once the previous one calls its completion delegate. It calls the final delegate
 * after the last action, or when an exception occurs.
 */
using System;
using ni.algo.collection;
using ni.async;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class ActionBase
    {
        private const string BLACKBOARD_PREFIX = "$blackboard.";

        /// <summary>
        /// Semicolon-separated key=value pairs written into a blackboard when the action runs.
        /// </summary>
        protected string myBlackboard;
        protected string myNewBlackboard;
        protected Str myObjName;
        protected Str myType;
        public string mySoundPath;
        public Str mySoundLabel;
        public int mySoundDelayBetweenSounds;
        public bool mySoundDuringAction;
        public int mySoundCount = 1;

        public ActionBase()
        {
        }

        public void setType(Str actionType)
        {
            myType = actionType;
        }

        public Str getType()
        {
            return myType;
        }

        /// <summary>
        /// Subclasses return a fresh object of their own type; ActionFabric calls this on a
        /// registered prototype before loading JSON into the new object.
        /// </summary>
        public virtual ActionBase createInstance()
        {
            return new ActionBase();
        }

        /// <summary>
        /// Missing keys fall back to defaults, such as 'loopSound' for the sound label and a count
        /// of one sound.
        /// </summary>
        public virtual void loadFromJson(JsonSerializer featureJson)
        {
            myBlackboard = featureJson.getString("blackboard", string.Empty);
            myNewBlackboard = featureJson.getString("newBlackboard", string.Empty);
            myObjName = featureJson.getStr("objName", Str.Empty);
            mySoundLabel = featureJson.getStr("soundLabel", Str.create("loopSound"));
            mySoundPath = featureJson.getString("playSound", string.Empty);
            mySoundDelayBetweenSounds = featureJson.getInt("soundDelayBetween", 0);
            mySoundCount = featureJson.getInt("soundCount", 1);
            mySoundDuringAction = featureJson.getBool("soundDuringAction", false);
        }

        /// <summary>
        /// Caller and target are the same entity here, so values go into the entity's own
        /// blackboard. This method does not call complete; overriding actions call it after their
        /// own work.
        /// </summary>
        public virtual void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            if (entity != null)
            {
                addBlackboardValue(entity, entity, myBlackboard, false);
            }
        }

        /// <summary>
        /// Example: 'a=1;b=this' writes key 'a' as the string '1' and key 'b' as the caller entity.
        /// Entries that are not exactly one key and one value are skipped.
        /// </summary>
        protected static void addBlackboardValue(ni.ee.Entity caller, ni.ee.Entity entity, string blackboardString, bool forCreatedObject)
        {
            string[] entries = blackboardString.Split(';');
            foreach (string entry in entries)
            {
                _addBlackboardValue(caller, entity, entry, forCreatedObject);
            }
        }

        private static void _addBlackboardValue(ni.ee.Entity caller, ni.ee.Entity newEntity, string blackboardString, bool forCreatedObject)
        {
            string[] keyValue = parseBlackboard(blackboardString);
            if (keyValue == null)
            {
                return;
            }

            BlackboardComponent targetBlackboard;
            // forCreatedObject picks the new entity's blackboard as the target, otherwise the
            // caller's. If the chosen entity has no BlackboardComponent, nothing is written.
            if (forCreatedObject)
            {
                targetBlackboard = newEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            }
            else
            {
                targetBlackboard = caller.getComponent<BlackboardComponent>(BlackboardComponent.index);
            }

            if (targetBlackboard != null)
            {
                object value;
                // A value containing '$blackboard.' is copied from the caller's blackboard, so
                // '$blackboard.home' reads key 'home'. 'this' and 'new' store the caller or the
                // new entity; anything else is stored as a string.
                if (keyValue[1].IndexOf(BLACKBOARD_PREFIX) != -1)
                {
                    string sourceKey = keyValue[1].Substring(BLACKBOARD_PREFIX.Length);
                    BlackboardComponent callerBlackboard = caller.getComponent<BlackboardComponent>(BlackboardComponent.index);
                    value = callerBlackboard.myBlackboard[Str.create(sourceKey)];
                }
                else if (keyValue[1] == "this")
                {
                    value = caller;
                }
                else if (keyValue[1] == "new")
                {
                    value = newEntity;
                }
                else
                {
                    value = keyValue[1];
                }
                targetBlackboard.myBlackboard.Add(Str.create(keyValue[0]), value);
            }
        }

        /// <summary>
        /// Returns the two parts only when the entry has exactly one '='; 'a=b=c', 'a' and empty
        /// input all give null.
        /// </summary>
        protected static string[] parseBlackboard(string blackboard)
        {
            if (!string.IsNullOrEmpty(blackboard))
            {
                string[] keyValue = blackboard.Split('=');
                if (keyValue.Length == 2)
                {
                    return keyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the action at index and, from its completion delegate, queues the next index as a
        /// zero-delay gameplay job. Each action therefore starts in a separate job rather than
        /// inside the previous action's call.
        /// </summary>
        private static void iterateActions(FeatureBase feature, AutoArray<ActionBase> actions, int index, ni.ee.Entity entity, VoidDelegate complete)
        {
            try
            {
                actions[index].process(feature, entity, delegate
                {
                    int nextIndex = index + 1;
                    if (nextIndex < actions.size())
                    {
                        Core.gameplayProcessor.queueJob(0, delegate { iterateActions(feature, actions, nextIndex, entity, complete); }, "iterateActions");
                    }
                    else
                    {
                        complete();
                    }
                });
            }
            catch (Exception exception)
            {
                Core.errorManager.registerException(exception);
                complete();
            }
        }

        /// <summary>
        /// An empty list completes immediately in the same call; otherwise the first action starts
        /// from a zero-delay job.
        /// </summary>
        public static void processAllActions(FeatureBase feature, AutoArray<ActionBase> actions, ni.ee.Entity entity, VoidDelegate complete)
        {
            if (actions.size() != 0)
            {
                Core.gameplayProcessor.queueJob(0, delegate { iterateActions(feature, actions, 0, entity, complete); }, "iterateActions");
            }
            else
            {
                complete();
            }
        }
    }
}
