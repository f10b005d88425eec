/*
 * Waits until entities with the name held in myVar1 exist, then stores the result in the result
 * variable. With myFindAll off, NameComponent.findEntity supplies one Entity. With it on,
 * NameComponent.findEntities supplies a List<Entity>, the shape AddTutorialObject expects when its
 * myAddAll flag is set. A miss, including an empty list, adds deltaTime to myCurrentTimeout and
 * returns false. Once the millisecond timeout is reached, the script jumps to the label held in
 * the myGoto variable, or logs an error and finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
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
    public class FindByNameComponentExpression : BinaryFunctionExpression
    {
        public FindByNameComponentExpression() : base(str_findByObjName) { }

        public override IManuscriptExpression create()
        {
            return new FindByNameComponentExpression();
        }

        private string myGoto;
        private string myTimeout;
        /// <summary>
        /// Selects list search; written only when true and read back with a false default.
        /// </summary>
        private bool myFindAll;

        private float myTimeoutFloat;
        private float myCurrentTimeout = 0;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            if (myFindAll)
                serializer.add(str_findAll, myFindAll);

            if (!string.IsNullOrEmpty(myGoto))
                serializer.add(str_goto, myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add(str_timeout, myTimeout);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myFindAll = serializer.getBool(str_findAll, false);

            myGoto = serializer.getString(str_goto, string.Empty);
            myTimeout = serializer.getString(str_timeout, string.Empty);
            // Empty gives 0, so a first miss ends the wait; "-1" gives Single.MaxValue; "500"
            // gives 0.5 seconds.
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

            if (myFindAll)
            {
                Debug.Log("Search entities by name: " + v1.getValue());

                List<Entity> list = NameComponent.findEntities(Str.create(v1.getValue()));

                // An empty list counts as not found and falls through to the timeout.
                if (list.Count > 0)
                {
                    Debug.Log("FOUND entities by name: " + v1.getValue());
                    VarExpression v2 = script.getVar(myResultVarName);

                    // The list object is stored as is, so readers must cast it to List<Entity>.
                    v2.setObjectValue(list);
                    clear();
                    return true;
                }
            }
            else
            {
                Debug.Log("Search entity by name: " + v1.getValue());

                Entity e = NameComponent.findEntity(Str.create(v1.getValue()));

                if (e != null)
                {
                    Debug.Log("FOUND entity by name: " + v1.getValue());
                    VarExpression v2 = script.getVar(myResultVarName);

                    v2.setObjectValue(e);
                    clear();
                    return true;
                }
            }

            // Reached on any miss in either mode.
            myCurrentTimeout += deltaTime;
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression v = script.getVar(myGoto);
                    clear();
                    // Returns gotoLabel's result for the label named by the myGoto variable.
                    return script.gotoLabel(v.getValue());
                }
                else
                {
                    Debug.LogError("FindByNameComponentExpression: cannot find entity by name " + v1.getValue());
                    clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zeroes the wait counter; every finishing path in execute calls it.
        /// </summary>
        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
