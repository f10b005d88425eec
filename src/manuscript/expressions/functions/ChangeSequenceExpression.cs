/*
 * Switches the animation sequence of the Entity held in myVar1. execute stops the entity's mesh
 * animator and hands it a callback that sets mySequence, so the new sequence is applied from that
 * callback and not at once. The expression finishes in the same call without waiting for the
 * callback.
 */
using UnityEngine;
using ni.utils.str;
using ni.game.tutorial;
using ni.ee;
using ni.game.based;
using ni.utils;
using ni.serialization;
using ni.events;
using ni.ee.components;
using ni.algo.collection;
using ni.animation.mesh;

namespace ni.manuscript.expressions.functions
{
    public class ChangeSequenceExpression : BinaryFunctionExpression
    {
        public ChangeSequenceExpression() : base(str_changeSequence) { }

        public override IManuscriptExpression create()
        {
            return new ChangeSequenceExpression();
        }

        private Str mySequence;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            if (!Str.isNullOrEmpty(mySequence))
                serializer.add(str_sequence, mySequence);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            // Reads back the sequence that serialize leaves out when empty.
            mySequence = serializer.getStr(str_sequence); ;
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v = script.getVar(myVar1);
            Entity entity = v.getValueAsObject() as Entity;
            // Values that are not Entities, and entities without a MeshAnimatorComponent, are
            // skipped without a message.
            if (entity != null)
            {
                MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimatorComponent != null)
                {
                    meshAnimatorComponent.meshAnimator.stop(() =>
                    {
                        meshAnimatorComponent.meshAnimator.setSequence(mySequence, false);
                    });
                }
            }

            return true;
        }
    }
}
