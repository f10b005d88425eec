/*
 * An action that reports resources added to an entity. loadFromJson parses a semicolon-separated
 * list of '+'-joined pairs into calculator variables. process fires a ResourcesAddedEvent that
 * carries the entity and those variables, then always signals completion so the action chain goes
 * on.
 */
using ni.utils.calc;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;
using ni.ee;
using ni;
using ni.defs;
using ni.game.logic.features;
using ni.utils;
using ni.@async;
using UnityEngine;
using ni.game.logic.workqueue;

namespace dracula.logic
{
    public class FireResourceAddedEvent : ActionBase
    {
        /// <summary>
        /// loadFromJson fills this list, appending each parsed entry to what is already here.
        /// </summary>
        public System.Collections.Generic.List<CalcVarBase> myVariables = new System.Collections.Generic.List<CalcVarBase>();

        public FireResourceAddedEvent() : base()
        {
        }
        
        public override ActionBase createInstance()
        {
            return new FireResourceAddedEvent();
        }
        
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            
            Str variables = json.getStr("variables");
            
            Str[] variablesArray = variables.split(';');
            for (int i = 0; i < variablesArray.Length; i++)
            {
                Str variable = variablesArray[i];
                if (variable.String.Contains("+"))
                {
                    // Example: "a+5;b+2" yields createFromStringValue("a", "5") and
                    // createFromStringValue("b", "2"). Only the first two pieces are used, so
                    // "a+5+1" drops the "1". An entry without '+' is logged and skipped while the
                    // rest still load.
                    Str[] operationsArray = variable.split('+');
                    CalcVarBase calcVar = CalcVarBase.createFromStringValue(operationsArray[0], operationsArray[1].String);
                    myVariables.Add(calcVar);
                }
                else
                {
                    Debug.LogError("FireResourceAddedEvent error: operation must contain the +");
                }
            }
        }
        
        public override void process(FeatureBase feature, Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // With no parsed variables nothing is fired, but complete still runs below.
            if (myVariables.Count > 0)
            {
                // A failure during event dispatch goes to the error manager instead of
                // propagating, so it cannot stop complete() from being called.
                try
                {
                    Core.eventRouter.fireEvent(new ResourcesAddedEvent(entity, myVariables));
                }
                catch (System.Exception e)
                {
                    Core.errorManager.registerException(e);
                }
            }

            complete();
        }
    }
}
