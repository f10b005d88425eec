/*
 * Turns the base button into a checkbox whose checked flag toggles on each click. The displayed
 * frame combines the button state with the flag: unchecked boxes use the state's own index, and
 * checked boxes use that index plus 4. Every state change and every setChecked call re-syncs the
 * frame. Clicks and hover enters play the configured sounds or the checkbox defaults, and an
 * editor helper lists the available skin textures.
 */
using System.IO;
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
using ni.io.file;
namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class NICheckboxMesh : NIButtonBaseMesh {
        private bool myChecked;
        public DropDownList CheckboxSkin = new DropDownList("CheckboxSkinEnum");

        public NICheckboxMesh() {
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
            //---
            registerHoverCollider(getCollider());
        }
        //----------------------------------
        protected int _getCurrentState() {
            // With state value s clamped to 0 when negative, an unchecked box shows frame s and a
            // checked one frame s+4; for example, s=2 while checked gives frame 6.
            int state = (int)getCurrentState();
            if (state < 0) state = 0;
            if (myChecked) state += 4;
            return state;
        }
        /// <summary>
        /// Runs before the click listeners, so they already see the toggled value.
        /// </summary>
        protected override void onBeforeClick() {
            setChecked(!myChecked);
            //---
            if (myClickSound.isValidString()) {
                Core.audioManager.playSound(myClickSound, false);
            } else {
                Core.audioManager.playSound(SystemConstants.DefaultCheckboxClickSound, false);
            }
        }
        protected override void onSetState(NIButtonStates previousState, NIButtonStates currentState) {
            updateSprite();
        }

        private void updateSprite() {
            myMeshAnimator.setFrame(_getCurrentState());
        }
        /// <summary>
        /// Updates the frame immediately but fires no click events or listeners.
        /// </summary>
        public void setChecked(bool isChecked) {
            myChecked = isChecked;
            updateSprite();
        }

        public bool isChecked() {
            return myChecked;
        }

        public static string[] getCheckboxSkinNames() {
            log.i("green", "debug", "getSkinNames");
            // Lists the .png files in the checkbox texture folder and returns their names without
            // extensions. Directory.GetFiles throws if the folder does not exist.
            string[] files = Directory.GetFiles(STDPath.AssetsResourcesCommonTexturesPath + "/ui/checkboxes/", "*.png");
            for (int i = 0; i < files.Length; ++i) {
                files[i] = Path.GetFileNameWithoutExtension(files[i]);
            }
            return files;
        }

        protected override void onHoverEnter() {
            base.onHoverEnter();
            if (myHoverSound.isValidString()) {
                Core.audioManager.playSound(myHoverSound, false);
            } else {
                Core.audioManager.playSound(SystemConstants.DefaultCheckboxHoverSound, false);
            }
        }
    }
}
