/*
 * Writes a string value into the blackboard of another entity, one referenced from this entity's
 * blackboard, then runs nested actions on that entity. loadFromJson builds the nested actions
 * once, through ActionFabric, from the actions array. process acts only when actionTarget equals
 * byVar. In any other case, or when a blackboard or the referenced entity is missing, it completes
 * at once.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
    public class WriteBlackboardAction : ActionBase
    {
        private Str myVar;
        private Str myActionTarget;
        private Str myVarName;
        private string myVarValue;
        private bool myIsClear;
        private static readonly Str str_byVar = Str.create("byVar");
        /// <summary>
        /// These nested actions run against the referenced entity, not against the one passed to
        /// process.
        /// </summary>
        private ni.algo.collection.AutoArray<ActionBase> myActions = new ni.algo.collection.AutoArray<ActionBase>(8);

        public WriteBlackboardAction() { }

        public override ActionBase createInstance()
        {
            return new WriteBlackboardAction();
        }
        
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myVar = json.getStr("var");
            myIsClear = json.getBool("clear");
            myActionTarget = json.getStr("actionTarget");
            myVarName = json.getStr("varName");
            myVarValue = json.getString("varValue", string.Empty);
            JsonSerializer.Array arr = json.getArray("actions");
            if (arr != null)
            {
                for (int i = 0; i < arr.size(); i++)
                {
                    JsonSerializer data = arr.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(data));
                }
            }
        }
        
        public override void process(FeatureBase feature, Entity entity, ni.async.VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // Example: var names a key holding entity E, varName is k and varValue is v; E's
            // blackboard gets k = v and the nested actions run on E.
            if (myActionTarget == str_byVar)
            {
                var bbComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

                if (bbComponent != null)
                {
                    Entity byVarEntity = bbComponent.myBlackboard[myVar] as Entity;
                    if (byVarEntity != null)
                    {
                        // clear removes the reference from this entity's blackboard after it has
                        // been read, so a later run falls through to complete.
                        if (myIsClear)
                        {
                            bbComponent.myBlackboard.Remove(myVar);    
                        }
                        
                        var bbComponentByVar = byVarEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);

                        if (bbComponentByVar != null)
                        {
                            bbComponentByVar.myBlackboard[myVarName] = myVarValue;
                        }
                        
                        // Completion is handed to processAllActions, so complete fires when the
                        // nested actions finish. The return keeps complete from being called a
                        // second time below.
                        processAllActions(feature, myActions, byVarEntity, complete);
                        return;
                    }
                }
            }
            
            complete();
        }
    }
}
