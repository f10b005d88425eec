/*
 * Script command that asks TutorialManager to close the fog screen and finishes in the same call.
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
    public class CloseFogScreen : BaseFunctionExpression
    {
        public CloseFogScreen() : base(str_closeFogScreen) { }

        public override IManuscriptExpression create()
        {
            return new CloseFogScreen();
        }

        /// <summary>
        /// Takes no arguments and ignores deltaTime.
        /// </summary>
        public override bool execute(Manuscript script, float deltaTime)
        {
            TutorialManager.closeFogScreen();
            return true;
        }
    }
}
