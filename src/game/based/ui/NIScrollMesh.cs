/*
 * Implements a slider that moves a child handle button along a horizontal or vertical track and
 * reports its position as a fraction from 0 to 1. The track runs TOP_OR_LEFT to one side of this
 * object and BOTTOM_OR_RIGHT to the other. Fraction 0 lies at the left end or the bottom, and 1 at
 * the right end or the top. The handle is found by name through a ControlBinder, whose callback
 * routes the handle's window events to this object, so dragging the handle arrives here as onDrag.
 * Programmatic calls, mouse-wheel input and drags all update myPercent, move the handle and call
 * the change delegate. The completed delegate fires only when a drag stops.
 */
using UnityEngine;
using ni.utils.mesh;
using ni.core;
using ni.time;
using ni.debug;
using ni.utils.sprite;
using ni.game.based;
using ni.game.based.text;
using ni.serialization;
using ni.game.gameresources;
using ni.render;
using ni.input;
using ni.utils.material;
using ni.ee.components;
using ni.ec.render;
using ni.utils.str;
using assets.scripts.anm.processors.ui;
using ni.game.based.uimesh;
using ni.ee;
using ni.utils;
using ni.animation.mesh;
using ni.game.battle.events;
using ni.ee.components.war3;
using ni.game.state;
using ni.eb;
using ni.debug.monitor;
using ni.game.events;
using ni.game.gamesim.server;
using ni.server.events;
using ni.ec.debug;
using ni.algo.data;
using ni.events;
using ni.ec.resource;
using ni.ec2.components;
using ni.game.triggers;
using ni.game.triggers.actions;
using ni.game.triggers.events;
using ni.game.triggers.conditions;
using ni.game.triggers.calls;
using ni.animation.entity;
using ni.ec2;
using ni.triggers.effects;
using ni.multiplayer.events;
using ni.vo;
using ni.game.ai;
using ni.triggers.events;
using ni.game.units;
using ni.game.commands.client;
using ni.game.units.events;
using ni.game.commands.client.events;
using ni.game.commands.server;
using ni.server;
using ni.game.commands.client.connection.events;
using ni.net;
using ni.ui;
using ni.io.socket.example;
using ni.io.socket;
using ni.io;
using ni.utils.content;
using ni.ai;
using ni.multiplayer;
using ni.eb.events;
using ni.ui.data.events;
using ai.based.features;
using ai.logic;
using ni.ui.data;
using ni.game.info.objectinfo;
using ni.info;
using ni.info.logic;
using ni.info.logic.command;
using ni.game.based.ui;
using ni.ec.components.graphics;
using ni.ui.mesh;
using ni.ai.pathfinding.recast.editors;
using ni.game.attacks.missiles;
using ni.game.based.story;
using ni.game.gameresources.events;
namespace ni.game.based.ui {
    [ExecuteInEditMode]
    public class NIScrollMesh : DisplayObject {
        /// <summary>
        /// Serialized under "wheelEnabled"; when that key is missing, loading sets it to false,
        /// unlike the field's initial true.
        /// </summary>
        public bool IsWheelEnabled = true;

        private bool myIsDragged;
        public string BUTTON_NAME = string.Empty;
        public bool SCROLL_HORIZONTAL = true;
        /// <summary>
        /// Track extent from this object's position toward the left, or upward in vertical mode.
        /// </summary>
        public float TOP_OR_LEFT = 1;
        public float BOTTOM_OR_RIGHT = 1;

        private bool myIsEnabled = true;


        /// <summary>
        /// Resolves the handle by BUTTON_NAME. bindControls is called before each use so the handle
        /// can be found even if it appears later.
        /// </summary>
        private ControlBinder<NIButtonMesh> myBinder;
        private OnChangeScrollDelegate myChangeScrollDelegate;
        private OnChangeCompletedScrollDelegate myChangeCompletedScrollDelegate;

        private float myPercent;

        public NIScrollMesh() {
        }

        /// <summary>
        /// In the editor, draws the two track ends as red, half-transparent one-unit segments
        /// across the track.
        /// </summary>
        private void OnDrawGizmosSelected() {
            Gizmos.color = new Color(1, 0, 0, 0.5f);
        if (SCROLL_HORIZONTAL) {
                Gizmos.DrawLine(new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y + 0.5f, 0), new Vector3(transform.position.x - TOP_OR_LEFT, transform.position.y - 0.5f, 0));
                Gizmos.DrawLine(new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y + 0.5f, 0), new Vector3(transform.position.x + BOTTOM_OR_RIGHT, transform.position.y - 0.5f, 0));
            }else {
                Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, transform.position.y + TOP_OR_LEFT, 0), new Vector3(transform.position.x + 0.5f, transform.position.y + TOP_OR_LEFT, 0));
                Gizmos.DrawLine(new Vector3(transform.position.x - 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0), new Vector3(transform.position.x + 0.5f, transform.position.y - BOTTOM_OR_RIGHT, 0));
            }
        }

        protected override void onCreated() {
            base.onCreated();
            registerForUpdates();
            //--------
            myBinder = new ControlBinder<NIButtonMesh>(this, BUTTON_NAME, delegate(NIButtonMesh ctrl)
            {
                ctrl.setWindowEventsHandler(this);
            });
        }


        /// <summary>
        /// Shows or hides the handle without changing myPercent.
        /// </summary>
        public void showControlButton(bool isEnabled) {
            NIButtonMesh btn = getChildByName<NIButtonMesh>(BUTTON_NAME);
            if (btn != null) {
                btn.setActive(isEnabled);
            }
        }



        public float getPercentage() {
            return myPercent;
        }
        /// <summary>
        /// Total track length, which is always TOP_OR_LEFT + BOTTOM_OR_RIGHT in either mode; with
        /// the defaults it is 2.
        /// </summary>
        private float getScrollDistance() {
            float length = 0;
            if (SCROLL_HORIZONTAL) {
                float left = -TOP_OR_LEFT;
                float right = BOTTOM_OR_RIGHT;
                length = right - left;
            } else {
                float top = TOP_OR_LEFT;
                float bottom = -BOTTOM_OR_RIGHT;
                length = top - bottom;
            }
            return length;
        }
        /// <summary>
        /// The value is clamped to 0–1 and then the handle's local position is set. With the
        /// defaults (1 and 1), horizontal mode and 0.25, x = -1 + 2*0.25 = -0.5. The change
        /// delegate fires even if the value did not change.
        /// </summary>
        public void setPercentage(float percentage) {
            if (percentage < 0) {
                percentage = 0;
            }else if (percentage > 1) {
                percentage = 1;
            }
            myPercent = percentage;
            //---
            myBinder.bindControls();
            NIButtonMesh btn = myBinder.getControl();
            Vector3 pos = btn.transform.localPosition;
            if (SCROLL_HORIZONTAL) {
                float left = -TOP_OR_LEFT;
                float right = BOTTOM_OR_RIGHT;
                float length = right - left;
                float x = left + length * myPercent;
                btn.transform.localPosition = new Vector3(x, pos.y, pos.z);
                if (myChangeScrollDelegate != null) {
                    myChangeScrollDelegate();
                }
            }else { //vertical
                float top = TOP_OR_LEFT;
                float bottom = -BOTTOM_OR_RIGHT;
                float length = top - bottom;
                float y = bottom + length * myPercent;
                btn.transform.localPosition = new Vector3(pos.x, y, pos.z);
                if (myChangeScrollDelegate != null) {
                    myChangeScrollDelegate();
                }
            }
            //--
        }

        public void setChangeScrollDelegate(OnChangeScrollDelegate changeScrollDelegate) {
            myChangeScrollDelegate = changeScrollDelegate;
        }
        public void setChangeCompletedScrollDelegate(OnChangeCompletedScrollDelegate changeCompletedScrollDelegate) {
            myChangeCompletedScrollDelegate = changeCompletedScrollDelegate;
        }

        public delegate void OnChangeScrollDelegate();
        public delegate void OnChangeCompletedScrollDelegate();

        /// <summary>
        /// Works in world space: the mouse position is converted through the main camera and
        /// clamped to the track ends around this object's world position. The handle moves and the
        /// delegate fires only when the clamped coordinate differs from the handle's current one.
        /// For example, with left=4, right=6 and the mouse at x=5.5, myPercent becomes 0.75. A
        /// mouse past either end pins the value at 0 or 1.
        /// </summary>
        protected override void onDrag(Vector3 delta, Vector3 mouse) {
            if (!myIsEnabled)
                return;
            NIButtonMesh btn = myBinder.getControl();
            Vector3 mouseInWorld = Core.mainCamera.ScreenToWorldPoint(mouse);
            Vector3 pos = btn.transform.position;

            if (SCROLL_HORIZONTAL) {
                float selfX = transform.position.x;
                float left = selfX - TOP_OR_LEFT;
                float right = selfX + BOTTOM_OR_RIGHT;
                float x = mouseInWorld.x;
                if (x < left) {
                    x = left;
                }else if (x > right) {
                    x = right;
                }
                if (x != pos.x) {
                    //--- A + m(B - A) = x
                    myPercent = ((x - left) / (right - left));
                    btn.transform.position = new Vector3(x, pos.y, pos.z);
                    if (myChangeScrollDelegate != null) {
                        myChangeScrollDelegate();
                    }
                }
            }else { //vertical
                float selfY = transform.position.y;
                float top = selfY + TOP_OR_LEFT;
                float bottom = selfY - BOTTOM_OR_RIGHT;
                float y = mouseInWorld.y;
                if (y > top) {
                    y = top;
                }else if (y < bottom) {
                    y = bottom;
                }
                if(y != pos.y){
                    //--- A + m(B - A) = x
                    myPercent = ((y - bottom) / (top - bottom));
                    btn.transform.position = new Vector3(pos.x, y, pos.z);
                    if (myChangeScrollDelegate != null) {
                        myChangeScrollDelegate();
                    }
                }
            }
            
        }

        public bool isDragged() {
            return myIsDragged;
        }
        /// <summary>
        /// A drag that starts while the slider is disabled is never marked as dragged. onStopDrag
        /// still clears the flag and notifies the completed delegate.
        /// </summary>
        protected override void onStartDrag() {
            if(myIsEnabled)
                myIsDragged = true;
        }
        protected override void onStopDrag() {
            myIsDragged = false;
            if (myChangeCompletedScrollDelegate != null) {
                myChangeCompletedScrollDelegate();
            }
        }
        /// <summary>
        /// The raw wheel delta is added to the fraction, so its size sets the step; setPercentage
        /// clamps the result, for example 0.9 + 0.25 gives 1.
        /// </summary>
        protected override void onMouseWheel(float wheel) {
            if (IsWheelEnabled && wheel != 0) {
                setPercentage(getPercentage() + wheel);
            }
        }

        protected override void onUpdateEvent() {
            myBinder.bindControls();
            base.onUpdateEvent();
        }

        public override void serialize(JsonSerializer serializer) {
            //----------------------------------------------------
            base.serialize(serializer);
            serializeTransformData(serializer);
            //-----------------------------------------------
            serializer.add("scrollButton", BUTTON_NAME);
            serializer.add("scrollHorizontal", SCROLL_HORIZONTAL);
            serializer.add("scrollTopLeft", TOP_OR_LEFT);
            serializer.add("scrollBottomRight", BOTTOM_OR_RIGHT);
            serializer.add("wheelEnabled", IsWheelEnabled);
        }
        /// <summary>
        /// Reads the track settings before onCreated, so the binder is created with the loaded
        /// BUTTON_NAME. A missing "scrollButton" key gives null.
        /// </summary>
        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, false);
            //---
            unSerializeTransformData(serializer);
            //---
            BUTTON_NAME = serializer.getString("scrollButton", null);
            SCROLL_HORIZONTAL = serializer.getBool("scrollHorizontal", true);
            TOP_OR_LEFT = serializer.getFloat("scrollTopLeft", 1);
            BOTTOM_OR_RIGHT = serializer.getFloat("scrollBottomRight", 1);
            IsWheelEnabled = serializer.getBool("wheelEnabled", false);
            apply();
            //---
            if (callOnCreate) {
                onCreated();
            }
        }
        public void setEnabled(bool isEnabled) {
            myIsEnabled = isEnabled;
        }
        [Button]
        public void apply(){
        }
        /// <summary>
        /// The slider has no material of its own: material and alpha calls do nothing, and
        /// getMaterial returns null.
        /// </summary>
        protected override void setMaterial(Material material) {
        }
        protected override Material getMaterial() {
            return null;
        }
        protected override void setMaterialSettings(MaterialSettings settings) {
        }

        public override void setAlpha(float value) {
        }
    }
}
