/*
 * Removes the Entity held in myVar1 from the entity engine, first applying its
 * LevelUnloadedPoliciesComponent when it has one. Values that are not Entities are ignored, and
 * the expression finishes in one call.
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
    public class DestroyExpressionMA : BinaryFunctionExpression
    {
        public DestroyExpressionMA() : base(str_destroyMA) { }

        public override IManuscriptExpression create()
        {
            return new DestroyExpressionMA();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v1 = script.getVar(myVar1);

            Entity entity = v1.getValueAsObject() as Entity;

            if (entity != null)
            {
                // Policies run before removal, while the entity is still registered with the
                // engine.
                var policies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);

                if (policies != null) {
                    policies.apply(entity);
                }

                Core.entityEngine.removeEntity(entity);
            }

            return true;
        }
    }
}
