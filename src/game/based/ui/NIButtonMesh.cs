/*
 * Adds the standard visual and audio feedback to the base button. Each state change shows the mesh
 * frame whose index equals the state's value. While the button is down, its child TextObjects are
 * lowered by 0.01 so the label looks pressed, and they are raised again when it leaves down.
 * Clicks and hover enters play the configured sound, or the system default when none is set.
 */
using UnityEngine;
using ni.serialization;
using ni.utils;
using ni.utils.str;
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
using ni.game.state;
using ni.game.events;
using ni.animation.mesh;
namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class NIButtonMesh : NIButtonBaseMesh {
        /// <summary>
        /// Separate from the base class's private flag of the same name; this one tracks only
        /// whether the label offset is currently applied.
        /// </summary>
        private bool myWasDown;
        
        public DropDownList Skin = new DropDownList("ButtonSkinEnum");

        public NIButtonMesh() {
        }

        //---
        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);
            //---

        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            //----
            if (callOnCreate) {
                onCreated();
            }
            //--
            setState(NIButtonStates.up);
        }

        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            setFrame((int)currentState);
            // The flag makes the 0.01 offset apply once on entering down and be undone once on
            // leaving it, so repeated transitions never accumulate drift.
            if (!myWasDown && currentState == NIButtonStates.down) {
                myWasDown = true;
                TextObject[] texts = GetComponentsInChildren<TextObject>();
                foreach (var t in texts) {
                    Vector3 pos = t.gameObject.transform.position;
                    t.gameObject.transform.position = pos.SetY(pos.y - 0.01f);
                }
            } else if (myWasDown && currentState != NIButtonStates.down) {
                myWasDown = false;
                TextObject[] texts = GetComponentsInChildren<TextObject>();
                foreach (var t in texts) {
                    Vector3 pos = t.gameObject.transform.position;
                    t.gameObject.transform.SetY(pos.y + 0.01f);
                }
            }
        }
        protected override void onBeforeClick() {
            base.onBeforeClick();
            if (myClickSound.isValidString()) {
                Core.audioManager.playSound(myClickSound, false);
            } else {
                Core.audioManager.playSound(SystemConstants.DefaultButtonClickSound, false);
            }
        }
        protected override void onHoverEnter() {
            base.onHoverEnter();
            if (myHoverSound.isValidString()) {
                Core.audioManager.playSound(myHoverSound, false);
            } else {
                Core.audioManager.playSound(SystemConstants.DefaultButtonHoverSound, false);
            }
        }
    }
}
