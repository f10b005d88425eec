/*
 * Destroys the GameObject held in myVar1 through its BaseObject component and finishes in one
 * call; values that are not GameObjects are ignored.
 */
using UnityEngine;
using ni.manuscript.expressions;
using ni.utils.str;
using ni.algo.collection;
using ni.controllers.viewmodels;
using ni.game.based;
using ni.ee.components;
using ni.ee;

namespace ni.manuscript.expressions.functions
{
    public class DestroyExpression : BinaryFunctionExpression
    {
        public DestroyExpression() : base(str_destroy) { }

        public override IManuscriptExpression create()
        {
            return new DestroyExpression();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v1 = script.getVar(myVar1);

            GameObject go1 = v1.getValueAsObject() as GameObject;
            if (go1 != null)
            {
                // The GameObject is expected to carry a BaseObject, since the result is used
                // without a null check.
                BaseObject baseObject = go1.GetComponent<BaseObject>();

                baseObject.destroy();
            }

            return true;
        }
    }
}
