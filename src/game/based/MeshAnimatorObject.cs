/*
 * Shows an animated mesh, chosen by resource name, as a display object, and saves the chosen
 * resource, sequence, frame and playback settings. Animators come from a static pool keyed by
 * resource name. setMesh returns the current animator to that pool and takes or creates one for
 * the new name, and the destroy handler returns it as well. onCreated adds the entity components,
 * and setMesh depends on them because it writes the animator into MeshAnimatorComponent.
 * Unserializing reads the stored fields before onCreated runs, so onCreated sees the saved
 * resource name and applies the saved sequence and frame.
 */
using ni.ee;
using ni.ee.components;
using ni.@async;
using ni.events;
using ni.utils.str;
using System.Collections;
using System.Collections.Generic;
using ni.algo.data;
using ni.editors;
using UnityEngine;
using ni.algo.collection;
using System;

namespace ni.game.based
{
    public class MeshAnimatorObject : DisplayObject
    {
        /// <summary>
        /// Created lazily by getIconMeshAnimatorsHolder and then deactivated, so pooled animators
        /// parented under it are inactive in the hierarchy until they are taken again.
        /// </summary>
        private static GameObject myMeshAnimatorsHolder = null;
        /// <summary>
        /// One stack of idle animators per resource name, shared by every instance; the most
        /// recently returned animator is reused first.
        /// </summary>
        private static HashMap<Str, Stack<ni.animation.mesh.MeshAnimatorImpl>> myMeshAnimatorPool =
            new HashMap<Str, Stack<ni.animation.mesh.MeshAnimatorImpl>>();

        /// <summary>
        /// The last applied sequence and frame. setSequence and setFrame update these only while an
        /// animator exists, and applyMesh and onCreated re-apply them after a mesh change.
        /// </summary>
        public int sequence = 0;
        public int frameIndex = 0;
        public bool playAnimation = false;

        private Str myResName = Str.Empty;
        private bool myIsHoverable = false;
        /// <summary>
        /// Read by applyMesh and filled from the resource name when unserializing, so the dropdown
        /// and myResName match after loading.
        /// </summary>
        public DropDownList myAnimationObjectName = new DropDownList("MeshAnimatorsNameEnum");
        /// <summary>
        /// Playback starts at this rate in setMesh only when it is above zero and playAnimation is
        /// set; otherwise the animator is stopped.
        /// </summary>
        public int myFps = 0;

        public ni.animation.mesh.MeshAnimatorImpl myMeshAnimator;
        public NIMeshAnimatorObjectApplier MeshAnimatorObjectApplier;

        public MeshAnimatorObject()
        {

        }

        /// <summary>
        /// Stores the name before onCreated runs, so that onCreated takes the branch that loads the
        /// mesh.
        /// </summary>
        public void loadFromResource(Str resName)
        {
            myResName = resName;
            onCreated();
        }

        protected override void onCreated()
        {
            base.onCreated();

            // The components are added before setMesh runs because setMesh looks up
            // MeshAnimatorComponent and assigns the animator to it.
            Entity entity = getEntity();
            entity.addComponent(Core.entityEngine.createComponent<MeshAnimatorComponent>());
            entity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
            entity.addComponent(Core.entityEngine.createComponent<LabelComponent>());
            entity.addComponent(Core.entityEngine.createComponent<TweenComponent>());

            NameComponent nameComponent = entity.addComponentAndReturn<NameComponent>(
                Core.entityEngine.createComponent<NameComponent>());

            nameComponent.setName(entity, Str.create(this.name));

            // With no resource name, no animator is taken; myMeshAnimator stays null, and the
            // setSequence and setFrame overloads do nothing.
            if (!Str.isNullOrEmpty(myResName))
            {
                setMesh(myResName);

                // The hover collider comes from the animator, so it can only be registered after
                // setMesh has assigned one.
                if (myIsHoverable)
                {
                    registerForUpdates();
                    registerHoverCollider(getCollider());
                }

                setSequence(sequence);
                setFrame(frameIndex);
            }

            MeshAnimatorObjectApplier = new ni.editors.NIMeshAnimatorObjectApplier(this);
            // On destroy the animator is returned to the pool under the same conditions setMesh
            // uses, so a live animator is pooled exactly once.
            addDestroyHandler(new HookHandler(() =>
            {
                if (myMeshAnimator != null && myMeshAnimator.getBaseObject() != null && myResName != Str.Empty)
                {
                    getEntity().removeDarken();

                    pushIconMeshAnimator(myResName, myMeshAnimator);
                }
            }));
        }

        /// <summary>
        /// The animator resolves the name and returns the sequence number, and that number is
        /// stored, so serialization always writes an int.
        /// </summary>
        public void setSequence(Str sequence)
        {
            if (myMeshAnimator != null && !Str.isNullOrEmpty(sequence))
            {
                this.sequence = myMeshAnimator.setSequence(sequence);
            }
        }

        /// <summary>
        /// Unlike the name overload, this stores the caller's number as given rather than a value
        /// returned by the animator.
        /// </summary>
        public void setSequence(int sequence)
        {
            if (myMeshAnimator != null)
            {
                myMeshAnimator.setSequence(sequence);
                this.sequence = sequence;
            }
        }

        public void setFrame(int frameIndex)
        {
            if (myMeshAnimator != null)
            {
                myMeshAnimator.setFrame(frameIndex);
                this.frameIndex = frameIndex;
            }
        }

        /// <summary>
        /// Returns the cached value last passed to setFrame, not a frame read back from the
        /// animator.
        /// </summary>
        public int getFrame()
        {
            return frameIndex;
        }

        /// <summary>
        /// This is the dropdown-driven path. setMesh resets the animator to its default sequence,
        /// so the stored sequence and frame are applied again afterwards.
        /// </summary>
        public void applyMesh()
        {
            Str resName = Str.create(myAnimationObjectName.value);
            if (!Str.isNullOrEmpty(resName))
            {
                setMesh(resName);
                setSequence(sequence);
                setFrame(frameIndex);
            }
        }

        /// <summary>
        /// Requires an animator. Bounds from min (-1,0,-1) to max (1,2,1) give a size of (2,2,2).
        /// </summary>
        public Vector3 getSize()
        {
            Bounds bounds = myMeshAnimator.recalculateBounds();
            return bounds.max - bounds.min;
        }

        /// <summary>
        /// Asking for the name already shown returns early while the animator is alive. Otherwise
        /// the old animator goes back to the pool before a new one is popped. The sequence field is
        /// left unchanged here.
        /// </summary>
        public virtual void setMesh(Str resName)
        {
            if (myMeshAnimator != null && myMeshAnimator.getBaseObject() != null && myResName != Str.Empty)
            {
                if (resName == myResName)
                {
                    return;
                }

                getEntity().removeDarken();

                pushIconMeshAnimator(myResName, myMeshAnimator);
            }

            myResName = resName;
            myMeshAnimator = popIconMeshAnimator(resName);
            myMeshAnimator.setSequence(myMeshAnimator.getDefaultSequence());
            addChild(myMeshAnimator.getBaseObject());
            // Resets scale and rotation so that a reused animator starts with unit scale and no
            // rotation relative to this object, whatever its earlier state.
            myMeshAnimator.getBaseObject().transform.localScale = Vector3.one;
            myMeshAnimator.getBaseObject().transform.localRotation = Quaternion.identity;
            myMeshAnimator.recalculateBounds();
            Entity entity = getEntity();
            MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            animatorComponent.meshAnimator = myMeshAnimator;
            // Both conditions are needed; a positive fps without playAnimation still stops the
            // animator.
            if (playAnimation && myFps > 0)
            {
                animatorComponent.meshAnimator.setCurrentSequenceFPS(myFps);
            }
            else
            {
                animatorComponent.meshAnimator.stop();
            }
        }

        private static GameObject getIconMeshAnimatorsHolder()
        {
            if (myMeshAnimatorsHolder == null)
            {
                myMeshAnimatorsHolder = new GameObject();
                myMeshAnimatorsHolder.name = "MeshAnimatorsHolder";

                // The holder is deactivated after it is parked, so any animator parented to it
                // stops being active in the scene.
                Core.park(myMeshAnimatorsHolder.transform);
                myMeshAnimatorsHolder.SetActive(false);
            }

            return myMeshAnimatorsHolder;
        }

        private static void pushIconMeshAnimator(Str resName, ni.animation.mesh.MeshAnimatorImpl meshAnimator)
        {
            // Reparents to the hidden holder before pushing, so pooled animators leave this
            // object's hierarchy.
            meshAnimator.getBaseObject().setParent(getIconMeshAnimatorsHolder());
            getIconMeshAnimatorPool(resName).Push(meshAnimator);
        }

        private static ni.animation.mesh.MeshAnimatorImpl popIconMeshAnimator(Str resName)
        {
            Stack<ni.animation.mesh.MeshAnimatorImpl> pool = getIconMeshAnimatorPool(resName);
            // An empty stack means no idle animator exists for this name, so a new one is created
            // from the resource.
            if (pool.Count == 0)
            {
                return (ni.animation.mesh.MeshAnimator.createFromResource(resName,false) as ni.animation.mesh.MeshAnimatorImpl);
            }

            return pool.Pop();
        }

        private static Stack<ni.animation.mesh.MeshAnimatorImpl> getIconMeshAnimatorPool(Str resName)
        {
            Stack<ni.animation.mesh.MeshAnimatorImpl> result = myMeshAnimatorPool[resName];
            // A null result is treated as a missing key; the stack is created and stored so later
            // pushes and pops share it.
            if (result == null)
            {
                result = new Stack<ni.animation.mesh.MeshAnimatorImpl>();
                myMeshAnimatorPool[resName] = result;
            }

            return result;
        }

        public Str getResName()
        {
            return myResName;
        }

        public Collider getCollider()
        {
            return myMeshAnimator.getCollider();
        }

        /// <summary>
        /// This object has no material of its own, so the material overrides below do nothing and
        /// getMaterial reports null.
        /// </summary>
        protected override void setMaterial(Material material)
        {

        }

        protected override Material getMaterial()
        {
            return null;
        }

        protected override void setMaterialSettings(MaterialSettings settings)
        {

        }

        /// <summary>
        /// Keeps the first three HSLA components and replaces only the fourth with the new alpha.
        /// </summary>
        public override void setAlpha(float value)
        {
            Vector4 hsla = myMeshAnimator.getHSLA();
            myMeshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, value));
        }

        public override void serialize(ni.serialization.JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializeTransformData(serializer);
            serializer.add("resName", myResName);
            serializer.add("sequence", sequence);
            serializer.add("frameIndex", frameIndex);
            // Keys are written only when they differ from the defaults used in _unSerializeImpl
            // (false, false, 0), so leaving them out restores the same values.
            if (playAnimation)
            {
                serializer.add("playAnimation", playAnimation);
            }

            if (myIsHoverable) //reduce json size
            {
                serializer.add("isHoverable", myIsHoverable);
            }

            if (myFps > 0)
            {
                serializer.add("fps", myFps);
            }
        }

        protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate)
        {
            // The base is called with false so that onCreated runs once, here, after this class's
            // fields have been read.
            base._unSerializeImpl(serializer, false);
            unSerializeTransformData(serializer);
            myResName = serializer.getStr("resName");
            myAnimationObjectName.value = myResName.String;
            sequence = serializer.getInt("sequence", 0);
            frameIndex = serializer.getInt("frameIndex", 0);
            playAnimation = serializer.getBool("playAnimation", false);
            myIsHoverable = serializer.getBool("isHoverable", false);
            myFps = serializer.getInt("fps", 0);
            if (callOnCreate)
            {
                onCreated();
            }
        }
    }
}
