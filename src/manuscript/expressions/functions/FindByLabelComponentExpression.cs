/*
 * Waits until an entity carrying the label named by myVar1 exists, then stores it in the result
 * variable. Each execute call builds a Str from the variable's value and asks
 * LabelComponent.findEntity. On a hit it writes the entity to myResultVarName and finishes. A miss
 * adds deltaTime to myCurrentTimeout and returns false until the millisecond timeout passes; the
 * script then jumps to the label in the myGoto variable, or logs an error and finishes.
 */
using UnityEngine;
using System;
using ni.manuscript.expressions;
using ni.utils.str;
using ni.ee.components;
using ni.ee;
using ni.serialization;
using ni.game.based;
using ni.algo.collection;
using ni.utils;
using ni.utils.math;

namespace ni.manuscript.expressions.functions
{
    public class FindByLabelComponentExpression : BinaryFunctionExpression
    {
        public FindByLabelComponentExpression() : base(str_findByLabel) { }

        public override IManuscriptExpression create()
        {
            return new FindByLabelComponentExpression();
        }

        private string myGoto;
        private string myTimeout;

        private float myTimeoutFloat;
        private float myCurrentTimeout = 0;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!string.IsNullOrEmpty(myGoto))
                serializer.add(str_goto, myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add(str_timeout, myTimeout);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString(str_goto, string.Empty);
            myTimeout = serializer.getString(str_timeout, string.Empty);
            // Empty means 0 seconds, so a first miss times out at once; "-1" gives
            // Single.MaxValue; "3000" gives 3 seconds.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else if (myTimeout == "-1")
            {
                myTimeoutFloat = Single.MaxValue;
            }
            else
            {
                myTimeoutFloat = NIMathUtils.ParseToFloat(myTimeout) / 1000;
            }
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v1 = script.getVar(myVar1);
            // Logs on every call, including each retry while waiting.
            Debug.Log("Search by label: " + v1.getValue());
            Entity e = LabelComponent.findEntity(Str.create(v1.getValue()));
            if (e != null)
            {
                Debug.Log("FOUND by label: " + v1.getValue());
                VarExpression v2 = script.getVar(myResultVarName);

                // Stores the entity object itself, for later expressions that read it with
                // getValueAsObject.
                v2.setObjectValue(e);
                // Resets the wait so the next run starts at zero.
                clear();
                return true;
            }

            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression v = script.getVar(myGoto);
                    clear();
                    // Jumps to the label named by the myGoto variable's value and returns
                    // gotoLabel's result.
                    return script.gotoLabel(v.getValue());
                }
                else
                {
                    Debug.LogError("FindByLabelComponentExpression: cannot find object by label - " + v1.getValue());
                    clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called on every finishing path; otherwise the counter persists between calls.
        /// </summary>
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
