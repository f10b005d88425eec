/*
 * Places a tutorial arrow that points at an object named by a script variable. execute creates the
 * arrow and registers it with TutorialManager. It then finds the target position, either from an
 * Entity's base center dot or from a GameObject's transform. The origin is a point derived from
 * the "TooltipMainWindow" object when that window has a Multiline component; otherwise it is the
 * arrow's own spawn position. The arrow is turned along the origin-to-target direction, placed
 * myDistance short of the target and parented to the target object, and the distance is serialized
 * scaled by 100.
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
using ni.ee.layout;
using ni.controllers.viewmodels;
using ni.ai.steering;
using ni.ui;

namespace ni.manuscript.expressions.functions
{
    public class AddTutorialArrow : BinaryFunctionExpression
    {
        public AddTutorialArrow() : base(str_addTutorialArrow) { }

        public override IManuscriptExpression create()
        {
            return new AddTutorialArrow();
        }

        private string myPointObjectVarName;
        private float myDistance;

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add(str_pointObject, myPointObjectVarName);
            // Stored as text scaled by 100, so a myDistance of 0.5 is written as "50".
            serializer.add(str_distance, "" + myDistance * 100);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            // Inverse of serialize: "50" parses to 50 and divides back to 0.5.
            myDistance = NIMathUtils.ParseToFloat(serializer.getString(str_distance, string.Empty)) / 100;
            myPointObjectVarName = serializer.getString(str_pointObject, string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            TutorialArrow arrow = BaseObject.createObject<TutorialArrow>(null, true);
            TutorialManager.addArrow(arrow.gameObject);

            Vector2 fromPosition;
            GameObject pointObject;

            VarExpression pointVar = script.getVar(myPointObjectVarName);
            
            // An Entity value takes the else branch below; any other value is cast to GameObject
            // in the first branch.
            var entity = pointVar.getValueAsObject() as Entity;
            if (entity == null)
            {
                pointObject = pointVar.getValueAsObject() as GameObject;
                fromPosition = new Vector2(pointObject.transform.position.x, pointObject.transform.position.y);
            }
            else
            {
                TransformDataComponent transform = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                // Target point is the absolute position of the entity's base center dot, shifted
                // back by the transform pivot.
                fromPosition = DotsComponent.getDotAbsolutePositionForEntity(entity, DotsComponent.getBaseCenterDotForEntity(entity), transform, false) - new Vector3(transform.pivot.x, transform.pivot.y);

                MeshAnimatorComponent meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                // Parent for the arrow is the mesh animator's base object, so the arrow follows
                // the rendered entity.
                pointObject = meshAnimator.meshAnimator.getBaseObject().gameObject;
            }

            Vector2 toPosition;

            Transform window = BaseObject.findChildByNameDeep(null, "TooltipMainWindow");
            if (window != null)
            {
                Multiline text = window.GetComponent<Multiline>();
                if (text != null)
                {
                    // Origin is the window position moved right by half its width and down by half
                    // its height; a window at (10, 20) sized 8 by 4 gives (14, 18).
                    toPosition = new Vector2(window.position.x + text.getWindowWidth() / 2, window.transform.position.y - text.getWindowHeight() / 2);
                }
                else
                {
                    toPosition = new Vector2(arrow.transform.position.x, arrow.transform.position.y);
                }
            }
            else
            {
                // With no tooltip window, the arrow's freshly created position serves as origin.
                toPosition = new Vector2(arrow.transform.position.x, arrow.transform.position.y);
            }

            // Points from the origin toward the target.
            Vector2 direction = fromPosition - toPosition;
            // Scales the direction to length myDistance. For example, with
            // myDistance 0.5 and a raw length of 4, the result has length 0.5.
            direction = direction / direction.magnitude * myDistance;

            SteeringVelocityUtils.lookAtDirection(direction, arrow.transform, 360);
            // Backs off from the target by the scaled direction, so the arrow sits myDistance away
            // on the side facing the origin.
            Vector3 pos = fromPosition - direction;
            arrow.transform.position = pos.SetZ(-1);
            // Unity keeps the world position when parent is assigned, so the placement above stays
            // and the arrow then moves with the target.
            arrow.transform.parent = pointObject.transform;

            arrow.setup(myDistance);

            // Finishes in a single call.
            return true;
        }
    }
}
