/*
 * Base mesh container that takes part in per-frame updates and uses its collider as the hover
 * area. Loading reads collider sizes from "myWindowWidth" and "myWindowHeight", falling back to
 * "myColliderWidth" and "myColliderHeight", then to 1.
 */
using UnityEngine;
using ni.game.based;
using ni.serialization;
using ni.algo.data;
using ni.utils.mesh;
using ni.utils.array;
using ni.utils;
using ni.utils.str;
using ni.ui;
using ni.input;
namespace ni.ui {
    public class NIContainerMesh : MeshAnimatorObject {
        public float myColliderWidth = 1;
        public float myColliderHeight = 1;
        protected override void onCreated() {
            base.onCreated();
            registerForUpdates();
        }

        public override void setMesh(Str resName) {
            base.setMesh(resName);
            // Re-registers the hover collider after every mesh change, so hover tracking follows
            // the new mesh.
            registerHoverCollider(getCollider());
        }
        
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            //---
            myColliderWidth = serializer.getFloat("myWindowWidth", serializer.getFloat("myColliderWidth", 1));
            myColliderHeight = serializer.getFloat("myWindowHeight", serializer.getFloat("myColliderHeight", 1));
            if (callOnCreate) {
                onCreated();
            }
        }


        /// <summary>
        /// Overridden with an empty body, so the base class's handling of editor modifications does
        /// not run for containers.
        /// </summary>
        protected override void onApplyModifications() {
        }

            public void _editor_initialize_NIMeshContainer() {
            explicitOnCreated();
        }
    }
}
