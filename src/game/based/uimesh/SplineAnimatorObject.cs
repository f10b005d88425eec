/*
 * Shows a spline animation loaded from a named resource as a child of this display object.
 * initialize drops any previous animator, creates a SplineAnimator from the resource, parents it
 * with unit scale, and attaches a MeshAnimatorComponent that points to it on the child's entity.
 * Only the resource name is serialized; onCreated rebuilds the animator from that name, so loading
 * and creating both end in the same state.
 */
using UnityEngine;
using ni.serialization;
using ni.utils;
using ni.game;
using ni.game.gameresources;
using ni.events;
using ni.game.based.text;
using ni.animation;
using ni.ui;
using ni.ec;
using ni.ee;
using ni.ee.components;
using ni.ec.components.graphics;
using ni.ec.components;
using ni.game.based;
using ni.game.gamesim.server;
using ni.com.events;
using ni.ai.pathfinding.recast.editors;
using ni.utils.mesh;
using ni.game.state;
using ni.utils.str;

using ni.io.file;
using ni.game.events;
using ni.animation.mesh;
namespace ni.game.based.uimesh {
    public class SplineAnimatorObject : DisplayObject {
        public SplineAnimator mySplineAnimator;
        private Str myResName = Str.Empty;

        public SplineAnimatorObject() {
        }

        /// <summary>
        /// Initializes only when a resource name has been set, for example by _unSerializeImpl
        /// before it calls this method.
        /// </summary>
        protected override void onCreated() {
            base.onCreated();
            if (!Str.isNullOrEmpty(myResName)) {
                initialize(myResName);
            }
        }
        //---
        public void initialize(Str resName){
            // Destroys the previous animator's object so that calling initialize again replaces
            // the child instead of adding a second one.
            if (mySplineAnimator != null) {
                mySplineAnimator.getBaseObject().destroy();
            }
            myResName = resName;
           
            // The "as" cast yields null when the resource's animator is not a SplineAnimator.
            mySplineAnimator = MeshAnimator.createFromResource(myResName) as SplineAnimator;
            addChild(mySplineAnimator.getBaseObject());
            mySplineAnimator.getBaseObject().transform.localScale = Vector3.one;
            mySplineAnimator.recalculateBounds();

            Entity entity = mySplineAnimator.getBaseObject().getEntity();
            // Links the new animator to the entity through a component, so entity-side code can
            // reach the animator.
            MeshAnimatorComponent animatorComponent = entity.addComponentAndReturn<MeshAnimatorComponent>(
                Core.entityEngine.createComponent<MeshAnimatorComponent>()
            );

            animatorComponent.meshAnimator = mySplineAnimator;
        }

        //---
        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            serializer.add("resName", myResName);
        }
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            myResName = serializer.getStr("resName");
            //----
            if (callOnCreate) {
                onCreated();
            }
        }
    }
}
