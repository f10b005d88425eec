/*
 * Script command that removes the tutorial balloon through TutorialManager and finishes in one
 * call, taking no arguments.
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
using ni.utils.math;

namespace ni.manuscript.expressions.functions
{
    public class CloseTutorialBox : BaseFunctionExpression
    {
        public CloseTutorialBox() : base(str_closeTutorialBox) { }

        public override IManuscriptExpression create()
        {
            return new CloseTutorialBox();
        }

        /// <summary>
        /// Returns true so the script moves straight on.
        /// </summary>
        public override bool execute(Manuscript script, float deltaTime)
        {
            TutorialManager.removeBalloon();

            return true;
        }
    }
}
