/*
 * Drives a quad mesh through frame-by-frame atlas sequences loaded from JSON. _unSerialize builds
 * Sequence objects whose Frames hold precomputed vertices and UVs, _setSequence picks a sequence
 * (and its camera variant) and writes its first frame into myMesh, and update advances the frame
 * index by elapsed time and rewrites the mesh. Names containing a capital letter become child
 * animators (sequence parts) attached to a sequence by alignment and timing: they play alongside
 * it, before it (in parts) or after stop (out parts). While meshAnimatorIn or meshAnimatorOut is
 * set, update ticks only those parts, and any sequence switch cancels them. Flipping and tiling
 * rebuild every frame's vertex and UV arrays, so the current frame must then be written back into
 * the mesh.
 */
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

using ni.algo.collection;
using ni.exceptions;
using ni.game.based;
using ni.@async;
using ni.resources;
using ni.serialization;
using ni.utils;
using ni.utils.material;
using ni.utils.math;
using ni.utils.mesh;
using ni.utils.str;
using ni.utils.view;

using UnityEngine;

namespace ni.animation.mesh {

    /// <summary>
    /// Owns one mesh, one renderer and a tree of child animators. Sequences are indexed densely
    /// from 0, and camera variants reuse the index of their base sequence.
    /// </summary>
    public class MeshAnimatorImpl : MeshAnimator {

        /// <summary>
        /// Texture resource key used only for the placeholder built by createErrorAnimator.
        /// </summary>
        private static readonly Str str_Textures_temp_spots = Str.create("Textures/temp/spots");
        /// <summary>
        /// The sequence named exactly this becomes the standalone myShadow animator; longer names
        /// starting with it become shadow parts of the sequence named by the remainder.
        /// </summary>
        private static readonly Str str_shadow = Str.create("shadow");
        /// <summary>
        /// Name that makes a sequence the default (and, in _unSerialize, the idle) sequence.
        /// </summary>
        private static readonly Str str_idle0 = Str.create("idle0");
        /// <summary>
        /// Key under which the optional "Up" child from the JSON is added to myParts.
        /// </summary>
        private static readonly Str str_up = Str.create("up");
        private static readonly Str str_meshAnimator = Str.create("meshAnimator");

        /// <summary>
        /// Parallel to mySequences: slot i holds the name of the sequence whose myIndex is i, so
        /// getCurrentSequenceName can map an index back to a name.
        /// </summary>
        private AutoArray<Str> mySequencesNames = new AutoArray<Str>(8);
        private AutoArray<Sequence> mySequences = new AutoArray<Sequence>(8);

        /// <summary>
        /// The sequence actually being shown. It may be a camera variant of myBaseSequence, so its
        /// frames, FPS and parts can differ from the entry in mySequences.
        /// </summary>
        private Sequence myCurrentSequence;
        /// <summary>
        /// Name lookup for base sequences; callers test the result for null when the name is
        /// unknown.
        /// </summary>
        private HashMap<Str, Sequence> mySequencesMap = new HashMap<Str, Sequence>();
        /// <summary>
        /// The mySequences entry chosen by the last switch, kept so setCurrentSequenceFPS can reach
        /// every camera variant of it.
        /// </summary>
        private Sequence myBaseSequence;

        /// <summary>
        /// Index into myCurrentSequence.myFrames of the frame currently in the mesh.
        /// </summary>
        private int myCurFrameIndex;
        /// <summary>
        /// Seconds per frame, 1 / FPS; for example 12 FPS gives about 0.083 s.
        /// </summary>
        private float mySequenceFrameTime;
        /// <summary>
        /// Time left before the next frame; update counts it down and refills it from
        /// mySequenceFrameTime.
        /// </summary>
        private float myCurFrameTime;
        
        /// <summary>
        /// The single mesh that every frame's vertices and UVs are copied into; the MeshFilter and
        /// the collider both use this object.
        /// </summary>
        private Mesh myMesh;
        /// <summary>
        /// Index into each sequence's myCameras. Slot 6 is also the fallback that _setSequence
        /// tries when the requested slot is empty.
        /// </summary>
        private int myCurrentCamera = 6;
        /// <summary>
        /// Parts added through addPart. Unlike per-sequence parts, they follow every sequence
        /// switch (by index), flip, color change and update.
        /// </summary>
        private List<SequencePart> myParts = new List<SequencePart>();

        /// <summary>
        /// Named animators that only receive HSLA calls; they are not updated, flipped or switched
        /// by this class.
        /// </summary>
        private HashMap<Str, MeshAnimator> myReferences = new HashMap<Str, MeshAnimator>();
        
        private Material myMaterial;

        /// <summary>
        /// Standalone shadow built from the "shadow" sequence; getShadow prefers the current
        /// sequence's own shadow part when there is one.
        /// </summary>
        private MeshAnimator myShadow;

        /// <summary>
        /// Tiling state; tiling() sets these fields, resetTiling() clears them, and the getters
        /// below only report them.
        /// </summary>
        private bool myIsTiled;
        private int myTilingWidthPixels;
        private int myTilingHeightPixels;
        private float myTilingScaleX = 1;
        private float myTilingScaleY = 1;

        /// <summary>
        /// Up parts get a local z of minus this value and Down parts plus this value, separating
        /// their depth from the body by a tiny amount.
        /// </summary>
        private const float upZCorrector = 0.0001f;

        /// <summary>
        /// Non-null while a sequence's intro parts are playing; the body renderer is hidden and
        /// update ticks only these parts.
        /// </summary>
        private List<SequencePart> meshAnimatorIn;
        /// <summary>
        /// Non-null once an outro has started from stop; while set, update ticks only these parts.
        /// </summary>
        private List<SequencePart> meshAnimatorOut;
        /// <summary>
        /// A stop requested during an intro is parked here and run when the intro finishes;
        /// _suppressInAnimation drops it.
        /// </summary>
        private VoidDelegate myInAnimationHook;

        public MeshAnimatorImpl() {
        }

        /// <summary>
        /// Placeholder with an empty object name.
        /// </summary>
        public static MeshAnimator createErrorAnimator() {
            return createErrorAnimator(Str.Empty);
        }

        /// <summary>
        /// Builds a visible placeholder: a circle mesh textured with the spots texture and a single
        /// one-frame sequence named idle0 at index 0. The frame reuses the circle mesh's own
        /// vertices and UVs, so writing that frame keeps the circle shape. The animator starts not
        /// playing.
        /// </summary>
        public static MeshAnimator createErrorAnimator(Str objectName) {
            var meshAnimator = new MeshAnimatorImpl();
            meshAnimator.myMesh = MeshUtils.createCircleMesh(4, 0.15f);
            meshAnimator.myName = Str.create("PlaceHolder: " + objectName.String);
            meshAnimator.setBaseObject(
                BaseObject.createObject<MeshAnimator.BaseObjectHolder>(null, true)
            );
            
            Resource<Texture> textureRes = Core.resourceManager.getResource<Texture>(str_Textures_temp_spots);

            var renderer = meshAnimator.getBaseObject().addComponent<MeshRenderer>();
            renderer.material = MaterialUtils.allocMaterialComplexTint("Error - " + objectName.String);
            renderer.material.mainTexture = textureRes.resObject;
            renderer.material.color = new Color(1, 1, 1, 1);
            renderer.material.shader = MaterialUtils.shaderHSLA;
            // myRenderer must be set before setMaterial, which writes through getRenderer().
            meshAnimator.myMaterial = renderer.material;
            meshAnimator.myRenderer = renderer;
            meshAnimator.setMaterial(renderer.material);
            
            var meshFilter = meshAnimator.getBaseObject().addComponent<MeshFilter>();
            meshFilter.mesh = meshAnimator.myMesh;
            
            // One sequence at 1 FPS holding one frame; frame size and UV size of one describe the
            // whole texture.
            var sequence = new Sequence();
            sequence.myIndex = 0;
            sequence.myFPS = 1;
            sequence.myFrames = new Frame[1];
            
            var frame = new Frame();
            frame.myPivot = Vector2.zero;
            frame.mySize = Vector2.one;
            frame.uv = meshAnimator.myMesh.uv;
            frame.vertices = meshAnimator.myMesh.vertices;
            frame.myUVSize = Vector2.one;
            frame.myRotated = false;
            
            sequence.myFrames[0] = frame;

            // Registered in all three lookups so name lookup, index lookup and
            // getCurrentSequenceName all resolve to it.
            meshAnimator.mySequences[0] = sequence;
            meshAnimator.mySequencesNames[0] = str_idle0;
            meshAnimator.mySequencesMap[str_idle0] = sequence;
            meshAnimator.myDefaultSequence = 0;
            meshAnimator.myIdleSequence = 0;
            meshAnimator.myCurrentSequence = sequence;

            meshAnimator.myPlaying = false;
            return meshAnimator;
        }

        /// <summary>
        /// Wraps an existing mesh and renderer without loading any sequences. myCurrentSequence is
        /// an empty Sequence rather than null, so methods that read its fields find an object.
        /// </summary>
        public static MeshAnimator createStub(Mesh mesh, MeshRenderer meshRenderer, Str name, BaseObjectHolder holder) {
            var animator = new MeshAnimatorImpl();
            animator.myMesh = mesh;
            animator.myName = name;
            animator.setBaseObject(holder);
            animator.myRenderer = meshRenderer;
            animator.myCurrentSequence = new Sequence();
            animator.myPlaying = false;
            return animator;
        }

        
        /// <summary>
        /// Called on each completed switch in _setSequence, before the first frame is written; a
        /// switch that starts an intro calls it only when the intro ends.
        /// </summary>
        private VoidDelegate myChangedSequenceDelegate;
        public void setChangedSequenceDelegate(VoidDelegate changedSequenceDelegate) {
            myChangedSequenceDelegate = changedSequenceDelegate;
        }

        private MeshRenderer getRenderer() {
            return myRenderer;
        }

        public override Str getAnimatorType() {
            return str_meshAnimator;
        }

        public override Material getMaterial() {
            return myMaterial;
        }

        /// <summary>
        /// Assigns sharedMaterial, so the renderer uses this exact material object rather than a
        /// per-renderer copy.
        /// </summary>
        public override void setMaterial(Material material) {
            myMaterial = material;
            getRenderer().sharedMaterial = material;
        }

        /// <summary>
        /// Bounds come from the mesh's current vertices, that is the frame last written; the result
        /// is cached in myBounds and used to place Left and Right parts.
        /// </summary>
        public override Bounds recalculateBounds() {
            myMesh.RecalculateBounds();
            myBounds = myMesh.bounds;
            return myBounds;
        }

        /// <summary>
        /// A new camera index re-runs the current sequence with forceSwitching, so the matching
        /// variant is picked without replaying an intro; the same index does nothing.
        /// </summary>
        public override void setCameraIndex(int cameraIndex) {
            if (myCurrentCamera != cameraIndex) {
                myCurrentCamera = cameraIndex;
                setSequence(myCurrentSequence.myIndex, true);
            }
        }

        public override int getCameraIndex() {
            return myCurrentCamera;
        }

        /// <summary>
        /// Returns null for an unknown name; _unSerialize relies on that when attaching parts.
        /// </summary>
        public Sequence getSequence(Str sequenceName) {
            return mySequencesMap[sequenceName];
        }

        public override AutoArray<Str> getSequences() {
            return mySequencesNames;
        }
        
        /// <summary>
        /// An unknown name is logged and the default sequence is played instead; its index is
        /// returned so callers learn which sequence is actually playing.
        /// </summary>
        public override int setSequence(Str sequenceName, bool forceSwitching = false) {
            Sequence sequence = mySequencesMap[sequenceName];
            if (sequence == null) {
                Debug.LogError("Sequence not found: " + sequenceName + "; MeshAnimator: " + getName());
                setSequence(getDefaultSequence(), forceSwitching);
                return getDefaultSequence();
            }
            setSequence(sequence.myIndex, forceSwitching);
            return sequence.myIndex;
        }

        /// <summary>
        /// Goes through with checkIn true, so a sequence that has in parts plays its intro first
        /// unless forceSwitching is set.
        /// </summary>
        public override void setSequence(int sequenceIndex, bool forceSwitching = false) {
            _setSequence(sequenceIndex, true, forceSwitching);
        }

        /// <summary>
        /// True while outro parts play; further stop calls are ignored until the outro finishes.
        /// </summary>
        private bool isStopping;
        /// <summary>
        /// Three paths: ignored while an outro runs; during an intro, the stop is parked in
        /// myInAnimationHook (replacing any earlier parked stop) and runs when the intro ends;
        /// otherwise it is finalized at once.
        /// </summary>
        public override void stop(VoidDelegate endOfAnimation = null) {
            if (isStopping) {
                return;
            }
            if (meshAnimatorIn != null) {
                myInAnimationHook = () => { _stopFinalization(endOfAnimation); };
                return;
            }
            _stopFinalization(endOfAnimation);
        }

        /// <summary>
        /// When the current sequence has out parts and no outro is running, the outro starts and
        /// base.stop plus the callback run only after every out part has ended. Otherwise the
        /// animator stops immediately and the callback runs synchronously.
        /// </summary>
        private void _stopFinalization(VoidDelegate endOfAnimation) {
            if (meshAnimatorOut == null && myCurrentSequence != null && myCurrentSequence.myOutSequenceParts != null) {
                // Parts
                isStopping = true;
                meshAnimatorOut = myCurrentSequence.myOutSequenceParts;
                createOutAnimation(myCurrentSequence, endOfAnimation);
            } else {
                base.stop();
                if (endOfAnimation != null) {
                    isStopping = false;
                    endOfAnimation();
                }
            }
        }

        /// <summary>
        /// The hook is stored on the current Sequence object, not on the animator. Its false return
        /// makes update restart at frame 0 after calling it, and update clears it, so it fires
        /// once. On a one-frame sequence it fires on the next playing tick.
        /// </summary>
        public override void setEndAnimationHook(VoidDelegate endOfAnimation) {
            myCurrentSequence.myEndOfAnimation = () => {
                endOfAnimation();
                return false;
            };
        }

        private void createOutAnimation(Sequence sequence, VoidDelegate endOfAnimation) {
            int count = 0;
            VoidDelegate @return = () => {
                base.stop();
                isStopping = false;
                if (endOfAnimation != null) {
                    endOfAnimation();
                }
            };
            // Hides only this renderer; each part has its own renderer and is enabled below.
            setEnabled(false);
            for (int i = 0; i < sequence.myOutSequenceParts.Count; i++) {
                var sequencePart = sequence.myOutSequenceParts[i];
                var meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                
                meshAnimator.setFrame(0);
                meshAnimator.play();
                meshAnimator.setEnabled(true);

                meshAnimator.myCurrentSequence.myEndOfAnimation = () => {
                    meshAnimator.stop();
                    
                    count++;
                    if (count == sequence.myOutSequenceParts.Count) {
                        @return();
                    }
                    // True makes update hold the part on its last frame rather than wrap to frame
                    // 0.
                    return true;
                };
            }
        }

        
        private void createInAnimation(Sequence sequence, int sequenceIndex) {
            int count = 0;
            VoidDelegate @return = () => {
                // Cleared first, so the switch below does not cancel this intro and its queued
                // stop.
                meshAnimatorIn = null;
                // checkIn false skips createInAnimation here, and forceSwitching true would skip
                // it as well, so the target sequence is applied directly and the intro does not
                // replay.
                _setSequence(sequenceIndex, false, true);
                for (int i = 0; i < sequence.myInSequenceParts.Count; i++) {
                    var sequencePart = sequence.myInSequenceParts[i];
                    var meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                    // The index is reset without writing the mesh, so the next intro starts from
                    // frame 0 when that part advances.
                    meshAnimator.myCurFrameIndex = 0;
                    meshAnimator.setEnabled(false);
                }
                // The parked stop runs only after the target sequence is installed, so
                // _stopFinalization sees the new sequence's out parts.
                if (myInAnimationHook != null) {
                    myInAnimationHook();
                    myInAnimationHook = null;
                }
            };
            setEnabled(false);
            for (int i = 0; i < sequence.myInSequenceParts.Count; i++) {
                var sequencePart = sequence.myInSequenceParts[i];
                
                var meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;

                meshAnimator.myCurFrameIndex = 0;
                meshAnimator.play();
                meshAnimator.setEnabled(true);

                meshAnimator.myCurrentSequence.myEndOfAnimation = () => {
                    // @return runs synchronously from inside the last part's update, before that
                    // update clears the part's end delegate.
                    meshAnimator.stop();

                    count++;
                    if (count == sequence.myInSequenceParts.Count) {
                        @return();
                    }
                    // False lets the part's update restart it at frame 0 before it is hidden.
                    return false;
                };
            }
        }

        /// <summary>
        /// Cancels a running intro: its parts are hidden and any stop parked during it is dropped.
        /// </summary>
        private void _suppressInAnimation() {
            for (int i = 0; i < meshAnimatorIn.Count; i++) {
                var sequencePart = meshAnimatorIn[i];
                MeshAnimatorImpl meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                meshAnimator.setEnabled(false);
            }
            meshAnimatorIn = null;
            myInAnimationHook = null;
        }

        /// <summary>
        /// Central switch. The previous sequence's parts are hidden, the index is resolved (falling
        /// back to the default), any intro or outro is cancelled, and the camera variant is chosen.
        /// The new sequence then either starts its intro or is applied at once: frame, timer,
        /// renderer, myParts and sequence parts.
        /// </summary>
        private void _setSequence(int sequenceIndex, bool checkIn, bool forceSwitching) {
            if (myCurrentSequence != null && myCurrentSequence.mySequenceParts != null) {
                for (int i = 0; i < myCurrentSequence.mySequenceParts.Count; i++) {
                    var sequencePart = myCurrentSequence.mySequenceParts[i];
                    MeshAnimatorImpl meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                    meshAnimator.setEnabled(false);
                }
            }

            // A slot with no sequence is logged and replaced by the default sequence.
            Sequence sequence = mySequences[sequenceIndex];
            if (sequence == null) {
                Debug.LogError("Cannot get sequence with index = " + sequenceIndex + " for MA: " + getName());
                sequence = mySequences[myDefaultSequence];
            }

            // A switch always cancels the running intro and outro; the outro parts are hidden and
            // the outro list is dropped.
            if (meshAnimatorIn != null) {
                _suppressInAnimation();
            }
            if (meshAnimatorOut != null) {
                for (int i = 0; i < meshAnimatorOut.Count; i++) {
                    var sequencePart = meshAnimatorOut[i];
                    MeshAnimatorImpl meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                    meshAnimator.setEnabled(false);
                }
                meshAnimatorOut = null;
            }

            // Kept as the base even when a camera variant below becomes current.
            myBaseSequence = sequence;
            // Variant choice, for example with myCurrentCamera = 2: slot 2 if present, else slot
            // 6, else the base sequence itself.
            if (sequence.myCameras != null) {
                if (sequence.myCameras[myCurrentCamera] != null) {
                    myCurrentSequence = sequence.myCameras[myCurrentCamera];
                } else {
                    if (sequence.myCameras[6] != null) {
                        myCurrentSequence = sequence.myCameras[6];
                    } else {
                        myCurrentSequence = sequence;
                    }
                }
            } else {
                myCurrentSequence = sequence;
            }

            // Intro path: in parts come from the base sequence. The mesh, timer and change
            // delegate are left for the deferred _setSequence that createInAnimation runs at the
            // end.
            if (checkIn && !forceSwitching && sequence.myInSequenceParts != null) {
                createInAnimation(sequence, sequenceIndex);

                meshAnimatorIn = sequence.myInSequenceParts;
            } else {
                
                if (myChangedSequenceDelegate != null) {
                    myChangedSequenceDelegate();
                }
                
                // Frames can be null for sequences created only to hold parts or camera variants.
                // The mesh is then left as is and the renderer is disabled below.
                var frames = myCurrentSequence.myFrames;
                if (frames != null) {
                    // mySequenceFrameCount drives update's wrap and its one-frame case.
                    mySequenceFrameCount = frames.Length;
                    // Camera variants carry their base's index, so this also matches while a
                    // variant of the idle sequence plays. Only then, and with more than one frame,
                    // does playback start at a random frame from randomNormal between 0 and Length
                    // - 1.
                    if (myIdleSequence == myCurrentSequence.myIndex && frames.Length > 1) {
                        myCurFrameIndex = NIMathUtils.randomNormal(0, frames.Length - 1);
                    } else {
                        myCurFrameIndex = 0;
                    }
                    // FPS 0 gives an infinite frame time in float arithmetic, so the timer never
                    // runs out and the frame never advances.
                    mySequenceFrameTime = 1f / myCurrentSequence.myFPS;
                    myCurFrameTime = mySequenceFrameTime;

                    Frame frame = frames[myCurFrameIndex];
                    myMesh.vertices = frame.vertices;
                    myMesh.uv = frame.uv;
                    
                    updateCollider();
                }
                
                // The body is shown only when it has frames and either the editor is running or
                // its object is enabled at runtime.
                setEnabled(frames != null && (Core.EDITOR_MODE || getBaseObject().enableAtRuntime));

                // myParts switch to the same index, forced, so a part's sequences must line up by
                // index with this animator's.
                for (int i = 0; i < myParts.Count; i++) {
                    MeshAnimator meshAnimator = myParts[i].mySequencePart;
                    meshAnimator.setSequence(sequenceIndex, true);
                }

                // Regular parts of the new sequence are shown. Left and Right parts are placed
                // beside the body from both bounds, which are recalculated after the new frame was
                // written.
                if (myCurrentSequence.mySequenceParts != null) {
                    for (int i = 0; i < myCurrentSequence.mySequenceParts.Count; i++) {
                        var sequencePart = myCurrentSequence.mySequenceParts[i];
                        MeshAnimatorImpl meshAnimator = sequencePart.mySequencePart as MeshAnimatorImpl;
                        meshAnimator.setEnabled(Core.EDITOR_MODE || meshAnimator.getBaseObject().enableAtRuntime);

                        Bounds bounds = recalculateBounds();
                        Bounds partBounds = meshAnimator.recalculateBounds();
                        // Example: body bounds -0.5..0.5 and part bounds -0.5..0.5 put a Right
                        // part at 0.5 - (-0.5) = 1 and a Left part at -0.5 - 0.5 = -1. Other
                        // alignments keep their position.
                        switch (sequencePart.myAlignment) {
                            case SequenceAlignment.RIGHT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.max.x - bounds.min.x, 0, 0);
                                break;
                            case SequenceAlignment.LEFT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.min.x - bounds.max.x, 0, 0);
                                break;
                        }
                    }
                }
                
                // Force rebuild, SharedMesh should be the same as Mesh
                getBaseObject().GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
            }
        }
        
        // Rebuild collider if any
        private void updateCollider() {
            // The mesh object is always the same, so it is set to null first to make the
            // reassignment a real change for the collider.
            if (myCollider != null) {
                myCollider.sharedMesh = null;
                myCollider.sharedMesh = myMesh;
            }
        }

        /// <summary>
        /// -1 for an unknown name; setSequenceFPS tests for it.
        /// </summary>
        public override int getSequenceIndex(Str sequenceName) {
            var sequence = mySequencesMap[sequenceName];
            if (sequence != null) {
                return sequence.myIndex;
            }
            return -1;
        }

        /// <summary>
        /// For a camera variant this is still the base sequence's index.
        /// </summary>
        public override int getCurrentSequenceIndex() {
            return myCurrentSequence.myIndex;
        }
        
        /// <summary>
        /// With no current sequence it reports the default sequence's name instead of failing.
        /// </summary>
        public override Str getCurrentSequenceName() {
            if (myCurrentSequence == null) {
                Debug.LogError("Current sequence is null for object: " + myName);
                return mySequencesNames[getDefaultSequence()];
            }
            return mySequencesNames[myCurrentSequence.myIndex];
        }

        public override int getCurrentSequenceFPS() {
            return myCurrentSequence.myFPS;
        }

        /// <summary>
        /// Writes fps into every camera variant of the base sequence and into the current sequence,
        /// then recomputes the frame time. myCurFrameTime is left as is, so the pending frame keeps
        /// its remaining time.
        /// </summary>
        public override void setCurrentSequenceFPS(int fps) {
            if (myBaseSequence.myCameras != null) {
                for (int i = 0; i < myBaseSequence.myCameras.size(); ++i) {
                    myBaseSequence.myCameras[i].myFPS = fps;
                }
            }
            myCurrentSequence.myFPS = fps;
            mySequenceFrameTime = 1f / myCurrentSequence.myFPS;
        }

        /// <summary>
        /// Changes the stored base sequence; if it is the one playing, the live frame time is
        /// updated too.
        /// </summary>
        public override void setSequenceFPS(Str sequenceName, int fps) {
            var sequenceIndex = getSequenceIndex(sequenceName);
            if (sequenceIndex >= 0) {
                mySequences[sequenceIndex].myFPS = fps;
                if (sequenceIndex == getCurrentSequenceIndex()) {
                    setCurrentSequenceFPS(fps);
                }
            }
        }

        /// <summary>
        /// frameIndex must lie within the current frames. The frame timer is not reset, so the next
        /// advance happens on the old schedule.
        /// </summary>
        public override void setFrame(int frameIndex) {
            myCurFrameIndex = frameIndex;
            Frame frame = myCurrentSequence.myFrames[myCurFrameIndex];
            myMesh.vertices = frame.vertices;
            myMesh.uv = frame.uv;
            
            updateCollider();
        }

        /// <summary>
        /// Flags go to myParts and the shadow first. Every frame of every base sequence is then
        /// rebuilt with the new flips, and the current frame is written back because the mesh still
        /// holds the old arrays. Reference parts are not flipped.
        /// </summary>
        public override void setFlipped(bool isFlippedX, bool isFlippedY) {
            myFlipX = isFlippedX;
            myFlipY = isFlippedY;
            
            for (int i = 0; i < myParts.Count; i++) {
                MeshAnimator meshAnimator = myParts[i].mySequencePart;
                meshAnimator.setFlipped(isFlippedX, isFlippedY);
            }
            
            if (myShadow != null) {
                myShadow.setFlipped(isFlippedX, isFlippedY);
            }
            
            // upd vertices
            prepareFramesFlipping();

            Frame frame = myCurrentSequence.myFrames[myCurFrameIndex];
            myMesh.vertices = frame.vertices;
            myMesh.uv = frame.uv;
            
            updateCollider();
        }

        /// <summary>
        /// Spreads the mode to the base class, myParts, every sequence's regular, in and out parts,
        /// the shadow and the reference parts.
        /// </summary>
        public override void setUseHSLAMultiple(bool useHSLAMultiple, bool forcedMode = false) {
            base.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
            
            for (int i = 0; i < myParts.Count; i++) {
                MeshAnimator meshAnimator = myParts[i].mySequencePart;
                meshAnimator.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
            }

            for (int i = 0; i < mySequences.size(); i++) {
                var sequence = mySequences[i];
                setHSLA_ForSequence(sequence, useHSLAMultiple, forcedMode);
            }
            
            if (myShadow != null) {
                myShadow.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
            }

            var it = myReferences.GetEnumerator();
            while (it.MoveNext()) {
                var part = (HashMap<Str, MeshAnimator>.Entry) it.Current;
                part.Value.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
            }
        }

        /// <summary>
        /// Same spread as setUseHSLAMultiple, except that reference parts take the color only while
        /// isReferencesColoringEnabled and are otherwise reset.
        /// </summary>
        public override void setHSLA(Vector4 hsla) {
            base.setHSLA(hsla);
            
            for (int i = 0; i < myParts.Count; i++) {
                MeshAnimator meshAnimator = myParts[i].mySequencePart;
                meshAnimator.setHSLA(hsla);
            }

            for (int i = 0; i < mySequences.size(); i++) {
                var sequence = mySequences[i];
                setHSLA_ForSequence(sequence, hsla);
            }
            
            if (myShadow != null) {
                myShadow.setHSLA(hsla);
            }

            var it = myReferences.GetEnumerator();
            while (it.MoveNext()) {
                var part = (HashMap<Str, MeshAnimator>.Entry) it.Current;
                if (isReferencesColoringEnabled) {
                    part.Value.setHSLA(hsla);
                } else {
                    part.Value.resetHSLA();
                }
            }
        }

        /// <summary>
        /// Visits a base sequence's regular, in and out part lists, skipping any that are null.
        /// </summary>
        private void setHSLA_ForSequence(Sequence sequence, Vector4 hsla) {
            List<SequencePart> regularList = sequence.mySequenceParts;
            if (regularList != null) {
                for (int j = 0; j < regularList.Count; j++) {
                    SequencePart sequencePart = regularList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setHSLA(hsla);
                }
            }
            List<SequencePart> inList = sequence.myInSequenceParts;
            if (inList != null) {
                for (int j = 0; j < inList.Count; j++) {
                    SequencePart sequencePart = inList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setHSLA(hsla);
                }
            }
            List<SequencePart> outList = sequence.myOutSequenceParts;
            if (outList != null) {
                for (int j = 0; j < outList.Count; j++) {
                    SequencePart sequencePart = outList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setHSLA(hsla);
                }
            }
        }
        
        /// <summary>
        /// Same traversal as the HSLA overload, passing the multiple-mode flag instead.
        /// </summary>
        private void setHSLA_ForSequence(Sequence sequence, bool useHSLAMultiple, bool forcedMode) {
            List<SequencePart> regularList = sequence.mySequenceParts;
            if (regularList != null) {
                for (int j = 0; j < regularList.Count; j++) {
                    SequencePart sequencePart = regularList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
                }
            }
            List<SequencePart> inList = sequence.myInSequenceParts;
            if (inList != null) {
                for (int j = 0; j < inList.Count; j++) {
                    SequencePart sequencePart = inList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
                }
            }
            List<SequencePart> outList = sequence.myOutSequenceParts;
            if (outList != null) {
                for (int j = 0; j < outList.Count; j++) {
                    SequencePart sequencePart = outList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setUseHSLAMultiple(useHSLAMultiple, forcedMode);
                }
            }
        }

        /// <summary>
        /// Order per tick: refresh a cleared collider, then pick the clock. A running intro or
        /// outro takes the whole tick. Otherwise myParts and the current sequence's parts are
        /// ticked, and this animator advances its own frame only while playing.
        /// </summary>
        public override void update(float deltaTime, float gameplayDeltaTime) {
            // A collider whose sharedMesh is null gets the mesh back once the object is active in
            // the hierarchy.
            if (myCollider != null && myCollider.sharedMesh == null && getBaseObject().isActiveDeeply()) {
                updateCollider();
            }
            
            float dt;
            // Only this animator's own timer uses the chosen delta; parts receive both deltas and
            // choose for themselves.
            if (myGameplayTime) {
                dt = gameplayDeltaTime;
            } else {
                dt = deltaTime;
            }
            
            if (meshAnimatorIn != null) {
                // The null test is repeated each step because a part's update can finish the
                // intro, and @return clears this field mid-loop.
                for (int i = 0; meshAnimatorIn != null && i < meshAnimatorIn.Count; i++) {
                    var sequencePart = meshAnimatorIn[i];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.update(deltaTime, gameplayDeltaTime);
                }
                return;
            }
            if (meshAnimatorOut != null) {
                // Rechecked per step: a part's end callback can lead to a sequence switch, and
                // _setSequence nulls this list.
                for (int i = 0; meshAnimatorOut != null && i < meshAnimatorOut.Count; i++) {
                    var sequencePart = meshAnimatorOut[i];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.update(deltaTime, gameplayDeltaTime);
                }
                return;
            }

            for (int i = 0; i < myParts.Count; i++) {
                MeshAnimator meshAnimator = myParts[i].mySequencePart;
                meshAnimator.update(deltaTime, gameplayDeltaTime);
            }

            var currentSequenceParts = myCurrentSequence.mySequenceParts;
            if (currentSequenceParts != null) {
                for (int i = 0; i < currentSequenceParts.Count; i++) {
                    var sequencePart = currentSequenceParts[i];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.update(deltaTime, gameplayDeltaTime);
                }
            }

            // Parts keep updating even while this animator is not playing.
            if (!myPlaying) {
                return;
            }

            // A one-frame sequence never advances; its end delegate fires on the first playing
            // tick, and its return value is ignored.
            if (mySequenceFrameCount == 1) {
                if (myCurrentSequence.myEndOfAnimation != null) {
                    myCurrentSequence.myEndOfAnimation();
                    myCurrentSequence.myEndOfAnimation = null;
                }
            } else {
                // Catch-up example at 10 FPS (0.1 s per frame): 0.02 s left and dt 0.25 gives
                // -0.23, leftTime 0.03 and frames 3. The index moves 3 ahead and the next frame
                // comes 0.07 s later, so long ticks skip frames instead of slowing playback.
                myCurFrameTime -= dt;
                if (myCurFrameTime < 0) {
                    // Watch out because of float imprecision
                    float leftTime = -myCurFrameTime % mySequenceFrameTime;
                    int frames = (int)(-myCurFrameTime / mySequenceFrameTime) + 1;
                    myCurFrameTime = mySequenceFrameTime - leftTime;
                    myCurFrameIndex += frames;
                    // Past the end, an end delegate is called once and cleared; true holds the
                    // last frame and false restarts at 0. Without one, the index wraps, for
                    // example 9 % 8 = 1.
                    if (myCurFrameIndex >= mySequenceFrameCount) {
                        if (myCurrentSequence.myEndOfAnimation != null) {
                            bool keepupFrameIndex = myCurrentSequence.myEndOfAnimation();
                            myCurrentSequence.myEndOfAnimation = null;
                            if (keepupFrameIndex) {
                                myCurFrameIndex = mySequenceFrameCount - 1;
                            } else {
                                myCurFrameIndex = 0;
                            }
                        } else {
                            myCurFrameIndex = myCurFrameIndex % mySequenceFrameCount;
                        }
                    }

                    Frame frame = myCurrentSequence.myFrames[myCurFrameIndex];
                    myMesh.vertices = frame.vertices;
                    myMesh.uv = frame.uv;
                    
                    updateCollider();
                }
            }
        }

        /// <summary>
        /// The "/N" suffix counts as a camera only when it parses as an integer. Otherwise -1 is
        /// returned and the entry stays an ordinary sequence with its full name.
        /// </summary>
        private int parseCamera(Str sequenceNamePart) {
            try {
                return NIMathUtils.ParseToInt(sequenceNamePart.String);
            } catch (Exception) {
                // ignored
            }
            return -1;
        }

        /// <summary>
        /// A registry value other than -1 wins. Otherwise the JSON fps (default 0) is used, but
        /// names containing In or Out at exactly 30 fps with 1 to 29 frames play at their frame
        /// count, for example 12 frames at 12 FPS, lasting one second. Must run after readFrames,
        /// since it reads myFrames.Length.
        /// </summary>
        private void readFPS(Str sequenceName, Sequence sequence, JsonSerializer sequenceData) {
            var registryFps = getFPSFromRegistry(myName.String, sequenceName.String);
            if (registryFps == -1) {
                bool isIn = sequenceName.String.Contains("In") || sequenceName.String.Contains("Out");
                int fps = sequenceData.getInt("fps", 0);
                if (isIn &&
                    fps == 30 &&
                    sequence.myFrames.Length < 30 &&
                    sequence.myFrames.Length > 0
                ) {
                    fps = sequence.myFrames.Length;
                }
                sequence.myFPS = fps;
            } else {
                sequence.myFPS = registryFps;
            }
        }

        /// <summary>
        /// Each JSON frame gives a pivot (px, py), a size (w, h), an atlas origin (u, v), an atlas
        /// extent (cu, cv) and a rotation flag where r == 1. prepareFrameData then builds its
        /// single-quad vertices and UVs using the current flip flags.
        /// </summary>
        private void readFrames(Sequence sequence, JsonSerializer sequenceData) {
            var framesArray = sequenceData.getArray("frames");
            Frame[] frames = new Frame[framesArray.size()];
            sequence.myFrames = frames;
            for (int i = 0; i < framesArray.size(); i++) {
                var framesData = framesArray.getItem(i);
                
                Frame frame = new Frame();
                frame.myPivot = new Vector2(framesData.getFloatRounded2("px", 0f, 1e-07f), framesData.getFloatRounded2("py", 0f, 1e-07f));
                frame.mySize = new Vector2(framesData.getFloat("w", 0f), framesData.getFloat("h", 0f));
                frame.myUV = new Vector2(framesData.getFloat("u", 0f), framesData.getFloat("v", 0f));
                frame.myUVSize = new Vector2(framesData.getFloat("cu", 0f), framesData.getFloat("cv", 0f));
                frame.myRotated = framesData.getInt("r", 0) == 1;
                
                frames[i] = frame;
                
                prepareFrameData(frame);
            }
        }
        
        /// <summary>
        /// A name already present is replaced.
        /// </summary>
        public override void addReferencePart(Str referenceName, MeshAnimator part) {
            myReferences[referenceName] = part;
        }
        
        public override void removeReferencePart(Str referenceName) {
            myReferences.Remove(referenceName);
        }
        
        public override MeshAnimator getReferencePart(Str referenceName) {
            return myReferences[referenceName];
        }

        /// <summary>
        /// Always null here; parts are reached through _sys_getSequencePart or getReferencePart
        /// instead.
        /// </summary>
        public override MeshAnimator getPart(Str sequenceName) {
            return null;
        }

        /// <summary>
        /// Parents the part, places it, and records it in myParts, which are switched, flipped,
        /// colored and updated with every sequence.
        /// </summary>
        public override void addPart(Str sequenceName, MeshAnimator part, Vector3 localPosition) {
            getBaseObject().addChild(part.getBaseObject(), default(Vector3));
            
            part.getBaseObject().transform.localPosition = localPosition;

            SequencePart sp = new SequencePart();
            sp.mySequencePart = part;
            sp.mySequenceName = sequenceName;
            sp.myOriginalSequenceName = sequenceName;
            
            myParts.Add(sp);
        }

        /// <summary>
        /// Removes only the first matching entry; the part's object stays parented.
        /// </summary>
        public override void removePart(MeshAnimator part) {
            for (int i = 0; i < myParts.Count; i++) {
                var sequencePart = myParts[i];
                if (sequencePart.mySequencePart == part) {
                    myParts.RemoveAt(i);
                    return;
                }
            }
        }
        
        /// <summary>
        /// sequenceName must name an existing base sequence. If it already has a regular part list
        /// the entry is appended. Otherwise, with camera variants, the same entry is added to every
        /// variant's list, which are created as needed; without variants a new list is created on
        /// the base.
        /// </summary>
        public override void addSequencePart(
            Str sequenceName, Str partSequenceName, MeshAnimator part, Vector3 localPosition
        ) {
            var sequence = mySequencesMap[sequenceName];
            
            var sp = new SequencePart();
            sp.mySequenceName = sequenceName;
            sp.myOriginalSequenceName = partSequenceName;
            sp.mySequencePart = part;
            sp.myAlignment = SequenceAlignment.NORMAL;

            getBaseObject().addChild(part.getBaseObject(), default(Vector3));
            
            part.getBaseObject().transform.localPosition = localPosition;

            if (sequence.mySequenceParts != null) {
                sequence.mySequenceParts.Add(sp);
            } else {
                if (sequence.myCameras != null) {
                    for (int i = 0; i < sequence.myCameras.size(); i++) {
                        if (sequence.myCameras[i].mySequenceParts == null) {
                            sequence.myCameras[i].mySequenceParts = new List<SequencePart>();
                        }
                        sequence.myCameras[i].mySequenceParts.Add(sp);
                    }
                } else {
                    sequence.mySequenceParts = new List<SequencePart>();
                    sequence.mySequenceParts.Add(sp);
                }
            }
        }

        /// <summary>
        /// Passes no specific sequence, so shadow entries and capitalized part entries are
        /// processed too.
        /// </summary>
        public override void unSerialize(JsonSerializer serializer) {
            _unSerialize(serializer);
        }

        /// <summary>
        /// Appends at the next free index and registers the sequence in all three lookups. idle0
        /// becomes the default here but, unlike in _unSerialize, not the idle sequence.
        /// </summary>
        public void _sys_addSequence(Str sequenceName, Sequence sequence) {
            int index = mySequences.size();
            sequence.myIndex = index;
            mySequences[index] = sequence;
            mySequencesNames[index] = sequenceName;
            mySequencesMap[sequenceName] = sequence;
            if (sequenceName == str_idle0) {
                myDefaultSequence = index;
            }
        }

        /// <summary>
        /// Shadow parts are built exactly like any other part; the Shadow alignment sets their
        /// depth and later makes _unSerialize record them as the sequence's myShadow.
        /// </summary>
        private void _addSequenceShadowPart(
            JsonSerializer serializer,
            Str fullSequenceName,
            SequenceAlignment timeAlignment,
            SequenceAlignment alignment,
            Str sequenceName,
            List<SequencePart> sequenceParts
        ) {
            _addSequencePart(
                serializer, fullSequenceName, timeAlignment, alignment, sequenceName, sequenceParts
            );
        }
        
        /// <summary>
        /// Builds a child animator from the same JSON for fullSequenceName and selects the first
        /// "/" segment as its sequence. If that throws IllegalArgumentException, the part is logged
        /// and dropped, neither listed nor parented. Otherwise it is parented, pushed in depth by
        /// alignment, and hidden until its owning sequence shows it.
        /// </summary>
        private void _addSequencePart(
            JsonSerializer serializer,
            Str fullSequenceName,
            SequenceAlignment timeAlignment,
            SequenceAlignment alignment,
            Str sequenceName,
            List<SequencePart> sequenceParts
        ) {
            var meshAnimator = MeshAnimator._createFromJson(serializer, myGameplayTime, myName, fullSequenceName);

            var sequencePart = new SequencePart();
            sequencePart.mySequencePart = meshAnimator;
            sequencePart.myAlignment = alignment;
            sequencePart.mySequenceName = sequenceName;
            sequencePart.myOriginalSequenceName = fullSequenceName;
            sequencePart.myTimeAlignment = timeAlignment;
            
            // Select animation here
            Str[] sequenceNamesArray = fullSequenceName.split('/');
            try {
                meshAnimator.setSequence(sequenceNamesArray[0], true);
            } catch (IllegalArgumentException) {
                Debug.LogError("IllegalArgumentException: name: " + getName() + " sequence: " + fullSequenceName);
                return;
            }
            
            sequenceParts.Add(sequencePart);

            getBaseObject().addChild(meshAnimator.getBaseObject(), default(Vector3));

            // Depth offsets: Up -0.0001, Down +0.0001, Shadow 0.01; other alignments stay at z 0.
            switch (alignment) {
                case SequenceAlignment.UP:
                    meshAnimator.getBaseObject().transform.SetLocalZ(-upZCorrector);
                    break;
                case SequenceAlignment.DOWN:
                    meshAnimator.getBaseObject().transform.SetLocalZ(upZCorrector);
                    break;
                case SequenceAlignment.SHADOW:
                    meshAnimator.getBaseObject().transform.SetLocalZ(0.01f);
                    break;
            }

            meshAnimator.setEnabled(false);
        }

        /// <summary>
        /// The owner sequence name is the prefix before capitalIndex; for example, a capitalIndex
        /// of 6 in attackLeft gives the owner attack.
        /// </summary>
        private void addSequencePart(
            JsonSerializer serializer,
            Str sequenceName,
            SequenceAlignment timeAlignment,
            SequenceAlignment alignment,
            int capitalIndex,
            List<SequencePart> sequenceParts
        ) {
            _addSequencePart(
                serializer,
                sequenceName,
                timeAlignment,
                alignment,
                Str.create(sequenceName.String.Substring(0, capitalIndex)),
                sequenceParts
            );
        }

        /// <summary>
        /// Toggles only this renderer; parts keep their own state, and a missing renderer is
        /// ignored.
        /// </summary>
        public override void setEnabled(bool isEnabled) {
            if (getRenderer() != null) {
                getRenderer().enabled = isEnabled;
            }
        }

        /// <summary>
        /// The current sequence's shadow part takes precedence over the standalone shadow.
        /// </summary>
        public override MeshAnimator getShadow() {
            if (myCurrentSequence != null && myCurrentSequence.myShadow != null) {
                return myCurrentSequence.myShadow.mySequencePart;
            }
            return myShadow;
        }

        /// <summary>
        /// Walks the "sequences" array. Shadow entries and capitalized names (when no specific
        /// sequence is given) become child animators collected in sequenceParts; every other entry
        /// becomes a sequence or a camera variant. Then the mesh, material, atlas and components
        /// are set up, the optional Up child is added, and the collected parts are attached to
        /// their owning sequences.
        /// </summary>
        protected override void _unSerialize(JsonSerializer serializer, Str specificSequence = null) {
            setBaseObject(
                BaseObject.createObject<MeshAnimator.BaseObjectHolder>(null, true)
                );
            
            var sequences = serializer.getArray("sequences");
            
            var sequenceParts = new List<SequencePart>();

            int sequencesCount = 0;
            for (int i = 0; i < sequences.size(); i++) {
                var sequenceData = sequences.getItem(i);
                
                Str sequenceName = sequenceData.getStr("name");
                // Shadow names are tested before the capital-letter check, so they never become
                // ordinary parts. For example shadowidle0 becomes a shadow part of idle0, since
                // the first six characters are removed.
                if (sequenceName.String.StartsWith("shadow") && specificSequence == null) {
                    if (sequenceName == str_shadow) {
                        myShadow = MeshAnimator._createFromJson(serializer, myGameplayTime, str_shadow, sequenceName);
                        myShadow.setSequence(str_shadow, false);

                        getBaseObject().addChild(myShadow.getBaseObject(), default(Vector3));
                        
                        myShadow.getBaseObject().transform.SetLocalZ(0.01f);
                    } else {
                        string shadowSeqName = sequenceName.String.Substring(str_shadow.String.Length);
                        _addSequenceShadowPart(
                            serializer,
                            sequenceName,
                            SequenceAlignment.NORMAL,
                            SequenceAlignment.SHADOW,
                            Str.create(shadowSeqName),
                            sequenceParts
                        );
                    }
                    continue;
                }
                
                int capitalIndex = StringUtils.indexOfCapitalLetter(sequenceName.String, 0);
                // In is tested before Out, and the first direction word found wins. A capitalized
                // name with no direction word and no In or Out is skipped entirely.
                if (capitalIndex != -1 && specificSequence == null) {
                    SequenceAlignment timeAlignment = SequenceAlignment.NORMAL;
                    if (sequenceName.String.Contains("In")) {
                        timeAlignment = SequenceAlignment.IN;
                    } else if (sequenceName.String.Contains("Out")) {
                        timeAlignment = SequenceAlignment.OUT;
                    }
                    
                    if (sequenceName.String.Contains("Left")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.LEFT, capitalIndex, sequenceParts);
                    } else if (sequenceName.String.Contains("Right")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.RIGHT, capitalIndex, sequenceParts);
                    } else if (sequenceName.String.Contains("Up")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.UP, capitalIndex, sequenceParts);
                    } else if (sequenceName.String.Contains("Down")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.DOWN, capitalIndex, sequenceParts);
                    } else if (sequenceName.String.Contains("Top")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.TOP, capitalIndex, sequenceParts);
                    } else if (sequenceName.String.Contains("Bottom")) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.BOTTOM, capitalIndex, sequenceParts);
                    } else if (timeAlignment != SequenceAlignment.NORMAL) {
                        addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.NORMAL, capitalIndex, sequenceParts);
                    }
                } else {
                    // Plain sequences take the next dense index, sequencesCount.
                    Sequence sequence = new Sequence();
                    sequence.myIndex = sequencesCount;
                    
                    Str[] sequenceNamesArray = sequenceName.split('/');
                    // For "name/N" with numeric N: if name was already read, this becomes slot N
                    // of its myCameras, shares its index and takes no new index. Otherwise a
                    // frameless base holding the variant in slot N is created and registered under
                    // name.
                    if (sequenceNamesArray.Length == 2) {
                        int cameraSequenceIndex = parseCamera(sequenceNamesArray[1]);
                        if (cameraSequenceIndex >= 0) {
                            sequenceName = sequenceNamesArray[0];
                            Sequence defaultSequence = mySequencesMap[sequenceName];
                            if (defaultSequence != null) {
                                sequence.myIndex = defaultSequence.myIndex;
                                if (defaultSequence.myCameras == null) {
                                    defaultSequence.myCameras = new AutoArray<Sequence>(8);
                                }
                                defaultSequence.myCameras[cameraSequenceIndex] = sequence;
                                readFrames(sequence, sequenceData);
                                readFPS(sequenceName, sequence, sequenceData);
                                continue;
                            } else {
                                Sequence cameraSequence = new Sequence();
                                cameraSequence.myIndex = sequencesCount;
                                sequence.myCameras = new AutoArray<Sequence>(8);
                                sequence.myCameras[cameraSequenceIndex] = cameraSequence;
                                readFrames(cameraSequence, sequenceData);
                                readFPS(sequenceName, cameraSequence, sequenceData);
                            }
                        } else {
                            readFrames(sequence, sequenceData);
                            readFPS(sequenceName, sequence, sequenceData);
                        }
                    } else {
                        readFrames(sequence, sequenceData);
                        readFPS(sequenceName, sequence, sequenceData);
                    }
                    
                    mySequences[sequencesCount] = sequence;
                    mySequencesNames[sequencesCount] = sequenceName;
                    mySequencesMap[sequenceName] = sequence;
                    // idle0 sets both the default and the idle index; the idle index alone enables
                    // the random start frame.
                    if (sequenceName == str_idle0) {
                        myDefaultSequence = sequencesCount;
                        myIdleSequence = sequencesCount;
                    }
                    ++sequencesCount;
                }
            }

            // An empty list is only logged; later index lookups will find no sequence.
            if (mySequences.size() == 0) {
                Debug.LogError("MeshAnimator " + myName + " has no sequences");
            }

            // The mesh comes from MeshUtils.getMesh and is returned with freeMesh in destroy.
            // createMesh(1) sizes it for one quad, matching the single-quad frames from
            // readFrames.
            myMesh = MeshUtils.getMesh();
            myMesh.name = myName.String;
            createMesh(1);

            myMaterial = MaterialUtils.allocMaterialHSLA(myName.String);

            Str atlasResName = serializer.getStr("atlas");
            Resource<Texture> textureRes = Core.resourceManager.getResource<Texture>(atlasResName);
            // A missing atlas is logged and the material keeps no main texture.
            if (textureRes == null) {
                Debug.LogError("Cannot find atlas: " + atlasResName + " for object: " + myName);
            } else {
                textureRes.resObject.name = atlasResName.String;
                myMaterial.mainTexture = textureRes.resObject;
            }

            getBaseObject().gameObject.name = "MA: " + myName;
            MeshFilter meshFilter = getBaseObject().addComponent<MeshFilter>();
            meshFilter.mesh = myMesh;
            myRenderer = getBaseObject().addComponent<MeshRenderer>();
            myRenderer.sharedMaterial = myMaterial;
            
            // The optional "Up" child becomes a myParts entry at index 0 just in front of the
            // body, so it follows every later switch by index.
            var upJson = serializer.getObject("Up");
            if (upJson != null) {
                var upMeshAnimator = MeshAnimator.createFromJson(upJson, myGameplayTime, null);
                upMeshAnimator.setSequence(0, true);
                addPart(str_up, upMeshAnimator, new Vector3(0, 0, -upZCorrector));
            }

            // Attaches collected parts by time alignment: Normal to the regular list (Shadow
            // alignment also becomes myShadow, the last one wins), In to the intro list and Out to
            // the outro list. An owner missing from the file gets a new frameless sequence at the
            // next index, so it can still be selected to show its parts.
            for (int i = 0; i < sequenceParts.Count; i++) {
                var sequencePart = sequenceParts[i];
                Sequence sequence = getSequence(sequencePart.mySequenceName);
                if (sequence == null) {
                    sequence = new Sequence();
                    sequence.myIndex = sequencesCount;
                    mySequences[sequencesCount] = sequence;
                    mySequencesNames[sequencesCount] = sequencePart.mySequenceName;
                    mySequencesMap[sequencePart.mySequenceName] = sequence;
                    
                    ++sequencesCount;
                }

                if (sequencePart.myTimeAlignment == SequenceAlignment.NORMAL) {
                    if (sequence.mySequenceParts == null) {
                        sequence.mySequenceParts = new List<SequencePart>();
                    }
                    sequence.mySequenceParts.Add(sequencePart);
                    
                    if (sequencePart.myAlignment == SequenceAlignment.SHADOW) {
                        sequence.myShadow = sequencePart;
                    }
                } else if (sequencePart.myTimeAlignment == SequenceAlignment.IN) {
                    if (sequence.myInSequenceParts == null) {
                        sequence.myInSequenceParts = new List<SequencePart>();
                    }
                    sequence.myInSequenceParts.Add(sequencePart);
                } else if (sequencePart.myTimeAlignment == SequenceAlignment.OUT) {
                    if (sequence.myOutSequenceParts == null) {
                        sequence.myOutSequenceParts = new List<SequencePart>();
                    }
                    sequence.myOutSequenceParts.Add(sequencePart);
                }
            }
        }

        public Mesh getMesh() {
            return myMesh;
        }

        /// <summary>
        /// Builds numTiles quads as triangles (0,1,2) and (0,2,3) per group of four vertices. For 2
        /// tiles that is 8 vertices and indices 0,1,2,0,2,3,4,5,6,4,6,7. Positions start at zero,
        /// so callers write a frame afterwards, and every frame's arrays must hold 4 * numTiles
        /// entries.
        /// </summary>
        private void createMesh(int numTiles) {
            int streamSize = numTiles * 6;
            int verticesCount = numTiles * 4;

            Vector3[] vertices = new Vector3[verticesCount];
            Vector3[] normals = new Vector3[verticesCount];
            Vector2[] uv = new Vector2[verticesCount];
            int[] indices = new int[streamSize];
            
            int li = 0;
            int pi = 0;

            for (int t = 0; t < numTiles; t++) {
                indices[pi] = li;
                indices[pi + 1] = li + 1;
                indices[pi + 2] = li + 2;

                indices[pi + 3] = li;
                indices[pi + 4] = li + 2;
                indices[pi + 5] = li + 3;

                li += 4;
                pi += 6;
            }

            myMesh.Clear();
            myMesh.vertices = vertices;
            myMesh.triangles = indices;
            myMesh.normals = normals;
            myMesh.uv = uv;
        }

        /// <summary>
        /// Pixel sizes are divided by 100, so 250 x 100 pixels covers 2.5 x 1 frame units. All
        /// frames are rebuilt as tile grids, the mesh is resized, and the current sequence is
        /// reapplied forced so the new arrays reach the mesh.
        /// </summary>
        public void tiling(int widthPixels, int heightPixels, float scaleX = 1.0f, float scaleY = 1.0f) {
            myTilingWidthPixels = widthPixels;
            myTilingHeightPixels = heightPixels;
            myTilingScaleX = scaleX;
            myTilingScaleY = scaleY;
            // The tile count used for the mesh is the one returned for the last frame prepared.
            int numTiles = tilingSequence(mySequences, widthPixels / 100.0f, heightPixels / 100.0f, scaleX, scaleY);
            createMesh(numTiles);
            setSequence(getCurrentSequenceName(), true);
            myIsTiled = true;
        }

        /// <summary>
        /// Rebuilds single-quad frames with the current flips, shrinks the mesh to one quad, and
        /// reapplies the current sequence so the mesh matches again.
        /// </summary>
        public void resetTiling() {
            resetTilingSequence(mySequences);
            createMesh(1);
            setSequence(getCurrentSequenceName(), true);
            myIsTiled = false;
            myTilingWidthPixels = 0;
            myTilingHeightPixels = 0;
            myTilingScaleX = 1;
            myTilingScaleY = 1;
        }

        public bool isTiled() {
            return myIsTiled;
        }

        public int getTilingWidthInPixels() {
            return myTilingWidthPixels;
        }

        public int getTilingHeightInPixels() {
            return myTilingHeightPixels;
        }

        public float getTilingScaleX() {
            return myTilingScaleX;
        }

        public float getTilingScaleY() {
            return myTilingScaleY;
        }

        /// <summary>
        /// Recurses into myCameras only for sequences that have no frames of their own.
        /// </summary>
        private int tilingSequence(AutoArray<Sequence> sequences, float width, float height, float scaleX, float scaleY) {
            int numTiles = 0;
            for (int i = 0; i < sequences.size(); i++) {
                Sequence sequence = sequences[i];
                var frames = sequence.myFrames;
                if (frames != null) {
                    for (int j = 0; j < frames.Length; j++) {
                        Frame frame = frames[j];
                        numTiles = prepareFrameData(frame, width, height, scaleX, scaleY);
                    }
                } else if (sequence.myCameras != null) {
                    numTiles = tilingSequence(sequence.myCameras, width, height, scaleX, scaleY);
                }
            }
            return numTiles;
        }

        private void resetTilingSequence(AutoArray<Sequence> sequences) {
            for (int i = 0; i < sequences.size(); i++) {
                Sequence sequence = sequences[i];
                var frames = sequence.myFrames;
                if (frames != null) {
                    for (int j = 0; j < frames.Length; j++) {
                        Frame frame = frames[j];
                        prepareFrameData(frame);
                    }
                } else if (sequence.myCameras != null) {
                    resetTilingSequence(sequence.myCameras);
                }
            }
        }

        /// <summary>
        /// Covers width x height with a grid of frame-sized tiles scaled by scaleX and scaleY,
        /// trimming the last column and row. Example: width 2.5 and w 1 give 3 columns with
        /// extraWidth 0.5 and last_uv_x 0.5, so the last quad is 0.5 wide and samples half the UV
        /// width. Flip flags are not applied here.
        /// </summary>
        private int prepareFrameData(Frame frame, float width, float height, float scaleX, float scaleY) {
            float mx = -frame.myPivot.x;
            float my = -frame.myPivot.y;
            float w = frame.mySize.x * scaleX;
            float h = frame.mySize.y * scaleY;

            int numSegmentsWidth = Mathf.CeilToInt(width / w);
            int numSegmentsHeight = Mathf.CeilToInt(height / h);
            int numTiles = numSegmentsWidth * numSegmentsHeight;
            frame.vertices = new Vector3[4 * numTiles];
            frame.uv = new Vector2[4 * numTiles];
            
            float extraWidth = (numSegmentsWidth * w) - width;
            float extraHeight = (numSegmentsHeight * h) - height;

            float last_uv_x = (w - extraWidth) / w;
            float last_uv_y = (h - extraHeight) / h;

            int index = 0;
            for (float y = 0; y < numSegmentsHeight; y++) {
                for (float x = 0; x < numSegmentsWidth; x++) {
                    float x1 = (x * w) + mx;
                    float y1 = (y * h) + my;

                    float partial_x1 = 1;
                    float u_extra_x = 0;
                    float v_extra_width = 0;
                    if (x == numSegmentsWidth - 1) {
                        v_extra_width = extraWidth;
                        partial_x1 = last_uv_x;
                        u_extra_x = frame.myUVSize.y * (extraWidth / w);
                    }

                    float partial_y1 = 1;
                    float v_extra_y = 0;
                    float u_extra_height = 0;
                    if (y == numSegmentsHeight - 1) {
                        u_extra_height = extraHeight;
                        partial_y1 = last_uv_y;
                        v_extra_y = frame.myUVSize.x * (extraHeight / h);
                    }

                    frame.vertices[0 + index] = new Vector3(x1, y1, 0);
                    frame.vertices[1 + index] = new Vector3(x1, y1 + h - u_extra_height, 0);
                    frame.vertices[2 + index] = new Vector3(x1 + w - v_extra_width, y1 + h - u_extra_height, 0);
                    frame.vertices[3 + index] = new Vector3(x1 + w - v_extra_width, y1, 0);

                    // For rotated atlas regions, the width trim comes from myUVSize.y and the
                    // height trim from myUVSize.x, matching the swapped axes.
                    if (frame.myRotated) {
                        frame.uv[3 + index] = new Vector2(frame.myUV.x, frame.myUV.y + u_extra_x);
                        frame.uv[0 + index] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y);
                        frame.uv[1 + index] = new Vector2(frame.myUV.x + frame.myUVSize.x - v_extra_y, frame.myUV.y + frame.myUVSize.y);
                        frame.uv[2 + index] = new Vector2(frame.myUV.x + frame.myUVSize.x - v_extra_y, frame.myUV.y + u_extra_x);
                    }
                    else {
                        frame.uv[0 + index] = new Vector2(frame.myUV.x, frame.myUV.y);
                        frame.uv[1 + index] = new Vector2(frame.myUV.x, frame.myUV.y + frame.myUVSize.y * partial_y1);
                        frame.uv[2 + index] = new Vector2(frame.myUV.x + frame.myUVSize.x * partial_x1, frame.myUV.y + frame.myUVSize.y * partial_y1);
                        frame.uv[3 + index] = new Vector2(frame.myUV.x + frame.myUVSize.x * partial_x1, frame.myUV.y);
                    }

                    index += 4;
                }
            }
            return numTiles;
        }

        /// <summary>
        /// Rebuilds the frames of each entry in mySequences with the current flip flags and
        /// repositions its parts.
        /// </summary>
        private void prepareFramesFlipping() {
            for (int i = 0; i < mySequences.size(); i++) {
                Sequence sequence = mySequences[i];
                prepareFramesFlipping(sequence);
            }
        }

        private void prepareFramesFlipping(Sequence sequence) {
            var frames = sequence.myFrames;
            if (frames != null) {
                for (int j = 0; j < frames.Length; j++) {
                    Frame frame = frames[j];
                    prepareFrameData(frame);
                }
            }

            // Bounds come from the mesh as it stands before setFlipped writes the rebuilt current
            // frame.
            Bounds myBounds = recalculateBounds();
            List<SequencePart> regularList = sequence.mySequenceParts;
            if (regularList != null) {
                for (int j = 0; j < regularList.Count; j++) {
                    SequencePart sequencePart = regularList[j];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setFlipped(myFlipX, myFlipY);
                        
                    Bounds partBounds = meshAnimator.recalculateBounds();
                    // Under a horizontal flip, Left parts take the placement that Right parts use
                    // unflipped, and vice versa, so both sides stay mirrored.
                    if (myFlipX) {
                        switch (sequencePart.myAlignment) {
                            case SequenceAlignment.LEFT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.max.x - myBounds.min.x, 0, 0);
                                break;
                            case SequenceAlignment.RIGHT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.min.x - myBounds.max.x, 0, 0);
                                break;
                        }
                    } else {
                        switch (sequencePart.myAlignment) {
                            case SequenceAlignment.RIGHT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.max.x - myBounds.min.x, 0, 0);
                                break;
                            case SequenceAlignment.LEFT:
                                meshAnimator.getBaseObject().transform.localPosition =
                                    new Vector3(partBounds.min.x - myBounds.max.x, 0, 0);
                                break;
                        }
                    }
                }
            }
            
            if (sequence.myInSequenceParts != null) {
                for (int i = 0; i < sequence.myInSequenceParts.Count; i++) {
                    var sequencePart = sequence.myInSequenceParts[i];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setFlipped(myFlipX, myFlipY);
                }
            }
            if (sequence.myOutSequenceParts != null) {
                for (int i = 0; i < sequence.myOutSequenceParts.Count; i++) {
                    var sequencePart = sequence.myOutSequenceParts[i];
                    MeshAnimator meshAnimator = sequencePart.mySequencePart;
                    meshAnimator.setFlipped(myFlipX, myFlipY);
                }
            }
        }

        /// <summary>
        /// Builds one quad: vertex 0 bottom-left, 1 top-left, 2 top-right, 3 bottom-right, offset
        /// so the pivot sits at the origin. A flip mirrors the pivot; for example w 1 and px 0.25
        /// span x -0.25..0.75 unflipped and -0.75..0.25 flipped, and the UVs swap to mirror the
        /// image.
        /// </summary>
        private void prepareFrameData(Frame frame) {
            float w = frame.mySize.x;
            float h = frame.mySize.y;
            float mx;
            if (myFlipX) {
                mx = -(w - frame.myPivot.x);
            } else {
                mx = -frame.myPivot.x;
            }

            float my;
            if (myFlipY) {
                my = -(h - frame.myPivot.y);
            } else {
                my = -frame.myPivot.y;
            }

            frame.vertices = new Vector3[4];
            frame.uv = new Vector2[4];

            frame.vertices[0] = new Vector3(mx, my, 0);
            frame.vertices[1] = new Vector3(mx, my + h, 0);
            frame.vertices[2] = new Vector3(mx + w, my + h, 0);
            frame.vertices[3] = new Vector3(mx + w, my, 0);

            // For rotated regions, atlas axes are swapped, so a horizontal flip exchanges the v
            // bounds and a vertical flip exchanges the u bounds.
            if (frame.myRotated) {
                float sy_top;
                float sy_bottom;
                if (myFlipX) {
                    sy_top = frame.myUV.y + frame.myUVSize.y;
                    sy_bottom = frame.myUV.y;
                } else {
                    sy_top = frame.myUV.y;
                    sy_bottom = frame.myUV.y + frame.myUVSize.y;
                }

                float sx_left;
                float sx_right;
                if (myFlipY) {
                    sx_left = frame.myUV.x + frame.myUVSize.x;
                    sx_right = frame.myUV.x;
                } else {
                    sx_left = frame.myUV.x;
                    sx_right = frame.myUV.x + frame.myUVSize.x;
                }
                
                frame.uv[3] = new Vector2(sx_left, sy_top);
                frame.uv[0] = new Vector2(sx_left, sy_bottom);
                frame.uv[1] = new Vector2(sx_right, sy_bottom);
                frame.uv[2] = new Vector2(sx_right, sy_top);
            } else {
                float sy_bottom;
                float sy_top;
                if (myFlipY) {
                    sy_bottom = frame.myUV.y + frame.myUVSize.y;
                    sy_top = frame.myUV.y;
                } else {
                    sy_bottom = frame.myUV.y;
                    sy_top = frame.myUV.y + frame.myUVSize.y;
                }

                float sx_left;
                float sx_right;
                if (myFlipX) {
                    sx_left = frame.myUV.x + frame.myUVSize.x;
                    sx_right = frame.myUV.x;
                } else {
                    sx_left = frame.myUV.x;
                    sx_right = frame.myUV.x + frame.myUVSize.x;
                }
                
                frame.uv[0] = new Vector2(sx_left, sy_bottom);
                frame.uv[1] = new Vector2(sx_left, sy_top);
                frame.uv[2] = new Vector2(sx_right, sy_top);
                frame.uv[3] = new Vector2(sx_right, sy_bottom);
            }
        }

        /// <summary>
        /// Searches only the regular parts of the named base sequence, matching the full name the
        /// part was loaded with; returns null when nothing matches.
        /// </summary>
        public override MeshAnimator _sys_getSequencePart(Str sequenceName, Str partSequenceName) {
            var sequence = mySequencesMap[sequenceName];
            if (sequence != null) {
                List<SequencePart> regularList = sequence.mySequenceParts;
                if (regularList != null) {
                    for (int i = 0; i < regularList.Count; i++) {
                        var sequencePart = regularList[i];
                        if (sequencePart.myOriginalSequenceName == partSequenceName) {
                            return sequencePart.mySequencePart;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the mesh to MeshUtils after the base teardown.
        /// </summary>
        public override void destroy() {
            base.destroy();
            MeshUtils.freeMesh(myMesh);
        }
        
    }
}
