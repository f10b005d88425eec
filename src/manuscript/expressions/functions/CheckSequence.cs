/*
 * Waits until the Entity in myVar1 plays the sequence named mySequence, or until a timeout
 * expires. Each call compares the mesh animator's current sequence name with mySequence and
 * finishes on a match. Otherwise deltaTime accumulates in myCurrentTimeout and false keeps the
 * wait going. At the limit the script jumps to the label stored in the myGoto variable, or an
 * error is logged and the expression finishes; clear resets the counter on every exit.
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
    public class CheckSequence : BinaryFunctionExpression
    {
        public CheckSequence() : base(str_checkSequence) { }

        public override IManuscriptExpression create()
        {
            return new CheckSequence();
        }

        private string myGoto;
        private string myTimeout;

        private float myTimeoutFloat;
        private float myCurrentTimeout = 0;

        private Str mySequence;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            // Optional keys are written only when set, matching the defaults unSerialize falls
            // back to.
            if (!Str.isNullOrEmpty(mySequence))
                serializer.add(str_sequence, mySequence);
            if (!string.IsNullOrEmpty(myGoto))
                serializer.add(str_goto, myGoto);
            if (!string.IsNullOrEmpty(myTimeout))
                serializer.add(str_timeout, myTimeout);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myGoto = serializer.getString(str_goto, string.Empty);
            myTimeout = serializer.getString(str_timeout, string.Empty);
            mySequence = serializer.getStr(str_sequence);
            // Converts the millisecond text: empty gives 0, "-1" gives Single.MaxValue, "200"
            // gives 0.2 seconds.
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

            Entity entity = v1.getValueAsObject() as Entity;

            if (entity != null)
            {
                MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                // Entities without a MeshAnimatorComponent never match and end only by timeout.
                if (meshAnimatorComponent != null && meshAnimatorComponent.meshAnimator.getCurrentSequenceName() == mySequence)
                {
                    clear();
                    return true;
                }
            }

            myCurrentTimeout += deltaTime;
            // With a zero timeout, a first call that finds no match ends here.
            if (myCurrentTimeout >= myTimeoutFloat)
            {
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression v = script.getVar(myGoto);
                    clear();
                    // The myGoto variable supplies the label name.
                    return script.gotoLabel(v.getValue());
                }
                else
                {
                    Debug.LogError("FindByNameComponentExpression: cannot find object by objName - " + v1.getValue());
                    clear();
                    return true;
                }
            }
            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
