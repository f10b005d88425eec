/*
 * Maps action names from JSON to prototype actions and builds configured actions from them. The
 * static constructor registers the built-in names, and registerAction adds or replaces entries.
 * loadFromJson creates a fresh instance of the prototype found under the 'action' key, loads the
 * JSON into it and records the name as its type.
 */
using ni.algo.collection;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public static class ActionFabric
    {
        private static HashMap<Str, ActionBase> myActionsMap = new HashMap<Str, ActionBase>();
        public static readonly Str str_createObject = Str.create("createObject");

        /// <summary>
        /// Each entry is a prototype used to create instances; loadFromJson configures the created
        /// instance, not the prototype.
        /// </summary>
        static ActionFabric()
        {
            myActionsMap[Str.create("trace")] = new TraceAction(string.Empty);
            myActionsMap[Str.create("changeVariables")] = new ChangeVariablesAction();
            myActionsMap[Str.create("changeMeshAnimator")] = new ChangeMeshAnimator();
            myActionsMap[Str.create("stopMeshAnimator")] = new StopMeshAnimator();
            myActionsMap[Str.create("changeObjName")] = new ChangeObjName();
            myActionsMap[Str.create("changeDescription")] = new ChangeDescriptionAction();
            myActionsMap[Str.create("bind")] = new BindAction();
            // 'bind' and 'unbind' share one class, and BindAction reads the 'action' key itself to
            // tell them apart. 'bindFeature' and 'unbindFeature' below work the same way.
            myActionsMap[Str.create("unbind")] = new BindAction();
            myActionsMap[str_createObject] = new CreateObjectAction();
            myActionsMap[Str.create("changeDisplayParameters")] = new ChangeParametersAction();
            myActionsMap[Str.create("destroy")] = new DestroyAction();
            myActionsMap[Str.create("show")] = new ShowHideAction(true);
            myActionsMap[Str.create("hide")] = new ShowHideAction(false);
            myActionsMap[Str.create("unblockSpot")] = new UnblockSpotAction();
            myActionsMap[Str.create("queueForWork")] = new QueueForWorkAction();
            myActionsMap[Str.create("fireEventFromTag")] = new FireEventFromTagAction();
            myActionsMap[Str.create("sendAllCharacters")] = new SendAllCharacters();
            myActionsMap[Str.create("sendCharacter")] = new SendCharacter();
            myActionsMap[Str.create("bindFeature")] = new BindFeatureAction();
            myActionsMap[Str.create("unbindFeature")] = new BindFeatureAction();
            myActionsMap[Str.create("writeBlackboard")] = new WriteBlackboardAction();
            myActionsMap[Str.create("checkBlackboard")] = new CheckBlackboardAction();
            myActionsMap[Str.create("fireTriggerEvent")] = new FireTriggerEventAction();
            myActionsMap[Str.create("fireEvent")] = new FireEventAction();
            myActionsMap[Str.create("addLabel")] = new AddLabelAction();
            myActionsMap[Str.create("playSound")] = new PlaySoundAction();
            myActionsMap[Str.create("delay")] = new DelayAction(0);
        }

        /// <summary>
        /// Overwrites any prototype already registered under the same name.
        /// </summary>
        public static void registerAction(Str name, ActionBase actionFabric)
        {
            myActionsMap[name] = actionFabric;
        }

        /// <summary>
        /// Example: {"action": "hide"} finds the ShowHideAction prototype, creates an instance from
        /// it, loads the JSON into that instance and sets its type to 'hide'.
        /// </summary>
        public static ActionBase loadFromJson(JsonSerializer json)
        {
            Str actionName = json.getStr("action");
            ActionBase action = myActionsMap[actionName];
            if (action != null)
            {
                action = action.createInstance();
            }
            else
            {
                // An unknown name gets a plain ActionBase, which only writes the blackboard
                // setting when run.
                action = new ActionBase();
            }
            // JSON is loaded after createInstance, so values read here replace anything the
            // instance copied from its prototype.
            action.loadFromJson(json);
            action.setType(actionName);
            return action;
        }
    }
}
