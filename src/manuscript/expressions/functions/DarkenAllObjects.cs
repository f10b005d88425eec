/*
 * Darkens every entity that has both a MeshAnimatorComponent and a BlackboardComponent. execute
 * turns on reference coloring for MeshAnimator and applies TutorialManager.setDarkenHSLA to each
 * such entity. It stores the returned color on the entity's blackboard, then fires a DarkenEvent
 * with isDarken true for listeners.
 */
using UnityEngine;

using ni.utils.str;
using ni.game.tutorial;
using ni.ee;
using System;
using ni.game.based;
using ni.serialization;
using ni.algo.collection;
using ni.ee.components;
using ni.animation.mesh;
using ni.utils;
using ni.events;

namespace ni.manuscript.expressions.functions
{
    /// <summary>
    /// Event carrying whether objects were darkened; DarkenAllObjects fires it with true.
    /// </summary>
    public class DarkenEvent : AbstractEvent
    {
        public bool isDarken;
        public DarkenEvent(bool isDarken)
        {
            this.isDarken = isDarken;
        }
    }

    public class DarkenAllObjects : BaseFunctionExpression
    {

        public DarkenAllObjects() : base(str_darkenAllObjects)
        {
        }

        public override IManuscriptExpression create()
        {
            return new DarkenAllObjects();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // Static flag, set before any entity is processed.
            MeshAnimator.isReferencesColoringEnabled = true;

            AutoArray<Entity> aPlacedFurnitureAndBuildings = Core.entityEngine.getEntitiesFor(
                Group.all(typeof(MeshAnimatorComponent),typeof(BlackboardComponent)).get());
            for (int i = 0; i < aPlacedFurnitureAndBuildings.size(); i++)
            {
                Entity subject = aPlacedFurnitureAndBuildings[i];
                MeshAnimatorComponent meshAnimatorComponent = subject.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                BlackboardComponent blackboardComponent = subject.getComponent<BlackboardComponent>(BlackboardComponent.index);
                // Entities already holding the stored color key are skipped, so a second run
                // neither calls setDarkenHSLA again nor overwrites the first stored value.
                if (!blackboardComponent.myBlackboard.Contains(TutorialManager.str_tutorial_originObjectColor))
                {
                    UnityEngine.Vector4 hsla = TutorialManager.setDarkenHSLA(meshAnimatorComponent.meshAnimator);
                    blackboardComponent.myBlackboard[TutorialManager.str_tutorial_originObjectColor] = hsla;
                }
            }

            // Fired once after the loop, even when no entity matched.
            Core.eventRouter.fireEvent(new DarkenEvent(true));

            return true;
        }
    }
}
