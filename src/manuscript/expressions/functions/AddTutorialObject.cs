/*
 * Registers tutorial objects with TutorialManager from a script variable. With myAddAll set, the
 * variable should hold a List<Entity>, such as the list FindByNameComponentExpression stores when
 * its find-all flag is on; otherwise a single Entity is expected. A value that did not match the
 * chosen shape is retried as a GameObject. execute always finishes in one call.
 */
using UnityEngine;
using ni.utils.str;
using ni.game.tutorial;
using ni.ee;
using ni.game.based;
using ni.serialization;
using ni.algo.collection;
using ni.ee.components;
using ni.animation.mesh;
using ni.utils;
using System.Collections.Generic;

namespace ni.manuscript.expressions.functions
{
    public class AddTutorialObject : BinaryFunctionExpression
    {

        public AddTutorialObject() : base(str_addTutorialObject) { }

        public override IManuscriptExpression create()
        {
            return new AddTutorialObject();
        }

        private bool myAddAll = false;
        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            // Written only when true, matching the false default read back in unSerialize.
            if (myAddAll)
                serializer.add(str_addAll, myAddAll);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myAddAll = serializer.getBool(str_addAll, false);
            base.unSerialize(serializer);
        }
        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression v1 = script.getVar(myVar1);

            if (myAddAll)
            {
                List<Entity> entities = v1.getValueAsObject() as List<Entity>;
                if (entities != null)
                {
                    for (int i = 0; i < entities.Count; i++)
                    {
                        TutorialManager.addObject(entities[i]);
                    }
                    return true;
                }
            }
            else
            {
                Entity entity = v1.getValueAsObject() as Entity;
                if (entity != null)
                {
                    TutorialManager.addObject(entity);
                    return true;
                }
            }

            // Reached when the value was not the expected Entity or list; values that are not
            // GameObjects are then ignored.
            GameObject go1 = v1.getValueAsObject() as GameObject;

            if (go1 != null)
                TutorialManager.addObject(go1);

            return true;
        }
    }
}
