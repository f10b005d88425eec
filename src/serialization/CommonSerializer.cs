/*
 * Saves and loads an entity's state as JSON and, in the level editor, shows the entity's dots as
 * draggable spots. createEntity builds the entity with a standard component set and links it back
 * to this serializer through SerializerComponent; serialize and unSerialize then handle the decor
 * flag and tags, while serializeDots and unSerializeDots store only the dots that differ from the
 * global dots for the same object type. The spot methods keep mySpotsForDots in step with the
 * dots. They find each spot by its name, which is the dot id as text, and they mirror positions on
 * any axis where the entity's mesh animator is flipped.
 */
using ni.algo.collection;
using ni.animation.mesh;
using ni.@async;
using ni.data;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.spots;
using ni.leveleditor;
using ni.ui.dragdrop;
using ni.utils.number;
using ni.utils.str;
using System;
using UnityEngine;

namespace ni.serialization
{
    public abstract class CommonSerializer : ISerializable
    {
        /// <summary>
        /// Callbacks the editor supplies: one highlights the spot nearest a point while dragging,
        /// the other clears the selection when spots are torn down. Every call site below checks
        /// the editor for null first.
        /// </summary>
        public interface IDotEditor
        {
            void showNearestSpot(Vector3 point);
            void clearSelectedDot();
        }

        /// <summary>
        /// Written to JSON only when true, so a missing key reads back as false.
        /// </summary>
        private bool myIsDecor;
        /// <summary>
        /// Set by createEntity; most methods use it without a null check, so createEntity must run
        /// before serialization or any dot handling.
        /// </summary>
        protected Entity myEntity;
        /// <summary>
        /// Editor spots currently shown for this entity's dots; each spot is named with its dot's
        /// id as text, and the lookups below match on that name.
        /// </summary>
        protected AutoArray<Spot> mySpotsForDots = new AutoArray<Spot>(8);

        /// <summary>
        /// One instance shared by every entity createEntity builds, placed in that entity's
        /// LevelUnloadedPoliciesComponent.
        /// </summary>
        public static DestroyEntityPolicy _DestroyEntityPolicy = new DestroyEntityPolicy();
        /// <summary>
        /// Feature names searched by addObjectToSpot to find the create-object action behind
        /// spawn-item and spawn-character dots.
        /// </summary>
        private static readonly Str str_itemProduction = Str.create("itemProduction");
        private static readonly Str str_ownerspawn = Str.create("ownerspawn");

        protected CommonSerializer()
        {
        }

        public bool isDecor
        {
            get => myIsDecor;
            set => myIsDecor = value;
        }

        /// <summary>
        /// Missing keys fall back to not decor and empty tags, which matches what serialize omits.
        /// Needs a TagsComponent on the entity, which createEntity adds.
        /// </summary>
        public virtual void unSerialize(JsonSerializer serializer)
        {
            myIsDecor = serializer.getBool("isDecor", false);

            var tagsComponent = myEntity.getComponent<TagsComponent>(TagsComponent.index);
            tagsComponent.myTags = serializer.getString("tags", string.Empty);
        }
        /// <summary>
        /// Writes isDecor only when set and tags only when isValidString accepts them, so default
        /// state produces no keys and unSerialize's defaults restore it.
        /// </summary>
        public virtual void serialize(JsonSerializer serializer)
        {
            if (myIsDecor)
            {
                serializer.add("isDecor", myIsDecor);
            }

            var tagsComponent = myEntity.getComponent<TagsComponent>(TagsComponent.index);
            if (tagsComponent.myTags.isValidString())
            {
                serializer.add("tags", tagsComponent.myTags);
            }
        }

        /// <summary>
        /// Linear scan returning the first dot whose data equals the name, or null when nothing
        /// matches or the entity has no DotsComponent.
        /// </summary>
        public Dot getFirstDotByName(Str name)
        {
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            if (dotsComponent != null)
            {
                var dots = dotsComponent.myDots;
                int count = dots.size();
                for (int i = 0; i < count; ++i)
                {
                    var d = dots[i];
                    if (d.myData == name)
                        return d;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every global dot whose owner equals this entity's object type into the entity's
        /// DotsComponent. Each copy keeps the global id, data and position, which lets
        /// serializeDots skip copies that were never moved. Needs a DotsComponent on the entity.
        /// </summary>
        public void addGlobalDots()
        {
            var owner = getObjectType();
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            for (int i = 0; i < DotsComponent.myGlobalDots.size(); i++)
            {
                if (DotsComponent.myGlobalDots[i].myOwner == owner)
                {
                    Dot dot = new Dot();
                    dot.myId = DotsComponent.myGlobalDots[i].myId;
                    dot.myData = DotsComponent.myGlobalDots[i].myData;
                    dot.myPosition = DotsComponent.myGlobalDots[i].myPosition;
                    dot.myOwner = owner;
                    dotsComponent.addDot(dot);
                }
            }
        }

        /// <summary>
        /// Writes only dots worth saving: a dot whose id matches a global dot at the same position
        /// is skipped, because addGlobalDots recreates it. The array is created on the first dot
        /// actually written, so if all dots match the globals no dots key is written at all.
        /// Example: global dots 5 and 6, entity dot 5 unmoved and dot 6 dragged, gives one item,
        /// for id 6.
        /// </summary>
        public virtual void serializeDots(JsonSerializer serializer)
        {
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            if (dotsComponent != null && dotsComponent.myDots.size() > 0)
            {
                JsonSerializer.Array dots = null;
                var serDots = dotsComponent.myDots;
                int count = serDots.size();
                for (int i = 0; i < count; ++i)
                {
                    var dot = serDots[i];
                    Dot globalDot = DotsComponent.getGlobalDotById(dot.myId);
                    if (globalDot != null)
                    {
                        // Unity's Vector3 equality tolerates tiny differences, so only a real move
                        // makes the dot count as changed.
                        if (globalDot.myPosition == dot.myPosition)
                        {
                            continue;
                        }
                    }
                    if (dots == null)
                    {
                        dots = serializer.addArray("dots", null);
                    }

                    var item = dots.addItem();
                    item.add("id", dot.myId);
                    item.add("data", dot.myData.String);
                    item.add("x", dot.myPosition.x);
                    item.add("y", dot.myPosition.y);
                    item.add("z", dot.myPosition.z);
                }
            }
        }

        /// <summary>
        /// Merges saved dots into the component. An id already present, such as one added by
        /// addGlobalDots, only has its position replaced. An unknown id becomes a new dot with the
        /// saved data, owned by this object type. Missing coordinates read as zero.
        /// </summary>
        public virtual void unSerializeDots(JsonSerializer serializer)
        {
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            if (dotsComponent != null)
            {
                var owner = getObjectType();
                var dots = serializer.getArray("dots");
                if (dots != null)
                {
                    var count = dots.size();
                    for (int i = 0; i < count; i++)
                    {
                        var dotProps = dots.getItem(i);
                        // A missing id reads as 0 for this lookup only.
                        var dot = dotsComponent.getDotById(dotProps.getInt("id", 0));
                        var x = dotProps.getFloat("x", 0.0f);
                        var y = dotProps.getFloat("y", 0.0f);
                        var z = dotProps.getFloat("z", 0.0f);
                        if (dot != null)
                        {
                            dot.myPosition = new Vector3(x, y, z);
                        }
                        else
                        {
                            dot = new Dot();
                            // Read again with default -1 so a missing id gets a fresh unique id
                            // instead of 0.
                            dot.myId = dotProps.getInt("id", -1);
                            if (dot.myId < 0)
                            {
                                dot.myId = DotsComponent.createUniqueDotId();
                            }
                            dot.myData = dotProps.getStr("data");
                            dot.myPosition = new Vector3(x, y, z);
                            dot.myOwner = owner;
                            dotsComponent.addDot(dot);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destroys and forgets the first spot named after the dot's id; does nothing when there is
        /// no such spot.
        /// </summary>
        public void removeSpotForDot(Dot dot)
        {
            string objname = dot.myId.ToString();
            for (int i = 0; i < mySpotsForDots.size(); ++i)
            {
                if (mySpotsForDots[i].name == objname)
                {
                    var Spot = mySpotsForDots.removeByIndex(i);
                    Spot.destroy();
                    break;
                }
            }
        }

        private Spot getSpotForDot(Dot dot)
        {
            string objname = dot.myId.ToString();
            for (int i = 0; i < mySpotsForDots.size(); ++i)
            {
                if (mySpotsForDots[i].name == objname)
                {
                    return mySpotsForDots[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Frame 3 marks a non-global dot or a global dot that has been moved; frame 4 marks a
        /// global dot still at its global position.
        /// </summary>
        private int getSpotFrameForDot(Dot dot)
        {
            if (!DotsComponent.isGlobalDot(dot) || DotsComponent.isGlobalMovedDot(dot))
            {
                return 3;
            }
            return 4;
        }

        /// <summary>
        /// A nonzero hue configured for the dot's data name forces frame 3 and tints it; zero,
        /// which is also the default when unset, falls back to getSpotFrameForDot.
        /// </summary>
        public void updateSpotForDotColor(Dot dot)
        {
            var Spot = getSpotForDot(dot);
            if (Spot != null)
            {
                float hue = LevelEditorConfig.getFloat("DotHue_" + dot.myData.String, 0);
                if (hue == 0.0f)
                {
                    Spot.setFrame(getSpotFrameForDot(dot));
                }
                else
                {
                    Spot.setFrame(3);
                    Spot.setHue(hue);
                }
            }
        }

        /// <summary>
        /// Puts the spot at the dot's position, negating x or y when the mesh animator is flipped
        /// on that axis; a dot at (1, 2, 0) on an x-flipped entity lands at (-1, 2, 0). Needs a
        /// MeshAnimatorComponent on the entity.
        /// </summary>
        public void moveSpotToDotPosition(Entity entity, Dot dot)
        {
            var Spot = getSpotForDot(dot);
            if (Spot != null)
            {
                var micromeshanimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                var micromeshanimator = micromeshanimatorComp.meshAnimator;
                bool isFlippedX = micromeshanimator.isFlippedX();
                bool isFlippedY = micromeshanimator.isFlippedY();
                float x;
                if (isFlippedX)
                {
                    x = -dot.myPosition.x;
                }
                else
                {
                    x = dot.myPosition.x;
                }
                float y;
                if (isFlippedY)
                {
                    y = -dot.myPosition.y;
                }
                else
                {
                    y = dot.myPosition.y;
                }
                Spot.transform.localPosition = new Vector3(x, y, dot.myPosition.z);
            }
        }

        /// <summary>
        /// Lock state is kept in LevelEditorConfig under a key built from the dot id, not on the
        /// dot itself.
        /// </summary>
        public static void setLockDotMoving(Dot dot, bool isMovingLocked)
        {
            LevelEditorConfig.setBool("DotMovingLocked#id=" + dot.myId, isMovingLocked, true);
        }

        /// <summary>
        /// An unset key reads as locked.
        /// </summary>
        public static bool isDotMovingLocked(Dot dot)
        {
            return LevelEditorConfig.getBool("DotMovingLocked#id=" + dot.myId, true);
        }

        /// <summary>
        /// Builds a draggable editor spot for one dot and adds it to mySpotsForDots. The dot is
        /// locked first, so dragging only reports the nearest spot until something unlocks it. On
        /// drop, the spot's position, with flips undone, becomes the dot's position. Selector dots
        /// get an area preview as a child, and spawn dots get a preview of the object the matching
        /// feature creates.
        /// </summary>
        public void addSpotForDot(Entity entity, Dot dot, IDotEditor dotEditor)
        {
            setLockDotMoving(dot, true);
            var micromeshanimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            var micromeshanimator = micromeshanimatorComp.meshAnimator;
            bool isFlippedX = micromeshanimator.isFlippedX();
            bool isFlippedY = micromeshanimator.isFlippedY();
            float x;
            if (isFlippedX)
            {
                x = -dot.myPosition.x;
            }
            else
            {
                x = dot.myPosition.x;
            }
            float y;
            if (isFlippedY)
            {
                y = -dot.myPosition.y;
            }
            else
            {
                y = dot.myPosition.y;
            }

            var Spot = BaseObject.createObject<Spot>(null, true);
            Spot.setAlpha(0.75f);
            Spot.setup(0.1f, true);
            float hue = LevelEditorConfig.getFloat("DotHue_" + dot.myData.String, 0);
            if (hue == 0.0f)
            {
                Spot.setFrame(getSpotFrameForDot(dot));
            }
            else
            {
                Spot.setFrame(3);
                Spot.setHue(hue);
            }
            Spot.name = dot.myId.ToString();
            // Subclass parenting hook; it runs before localPosition is set, so the position is
            // taken relative to whatever parent it chooses.
            _editor_addSpotForDotAsChild(Spot);
            Spot.transform.localPosition = new Vector3(x, y, dot.myPosition.z);
            // Overrides the z just taken from the dot.
            Spot.transform.SetZ(0);
            Spot.addCollider();
            Spot.enableDD(true);
            // Each drag step moves the spot by the delta only when the dot is unlocked, disables
            // the entity's collider until the drop handler re-enables it, and reports the spot's
            // position to the editor.
            Spot.setDDListeners(null, delta => 
            {
                if (!isDotMovingLocked(dot))
                {
                    var newpos = Spot.transform.position + delta;
                    Spot.transform.position = newpos;
                }
                _editor_enableCollider(false);
                if (dotEditor != null)
                {
                    dotEditor.showNearestSpot(Spot.transform.position);
                }
            }, stopSpotDragDropDelegate(dot, Spot, micromeshanimatorComp));
            // Clicking a spot selects its dot, which leaves only that spot active.
            Spot.myClickDelegate = () => selectDot(dot);

            mySpotsForDots.add(Spot);
            if (dot.myData == Dot.strSmallSelector || dot.myData == Dot.strBigSelector)
            {
                // Small selectors load the selectareaSmall resource and big ones selectarea; the
                // preview is set 0.001 in z from the entity's mesh and loses its collider.
                var ma = MeshAnimator.createFromResource((dot.myData == Dot.strSmallSelector ? Str.create("selectareaSmall") : Str.create("selectarea")), false) as MeshAnimatorImpl;
                ma.setSequence(ma.getDefaultSequence(), false);
                Spot.addChild(ma.getBaseObject());
                ma.getBaseObject().transform.SetZ(micromeshanimatorComp.meshAnimator.getBaseObject().transform.position.z + 0.001f);
                ma.removeCollider();
            }
            else if (dot.myData == Dot.strSpawnItem)
            {
                addObjectToSpot(entity, Spot, str_itemProduction, Dot.strSpawnItem);
            }
            else if (dot.myData == Dot.strSpawnCharacter)
            {
                addObjectToSpot(entity, Spot, str_ownerspawn, Dot.strSpawnCharacter);
            }
        }

        /// <summary>
        /// Looks up the entity's descriptor using its mesh name and current sequence joined with
        /// '#'. It then finds the named feature's create-object action and, only if that action
        /// targets this dot name, creates an entity whose mesh becomes a child of the spot. The
        /// preview is removed from the entity engine when the spot is destroyed. A missing
        /// descriptor, feature or matching action leaves the spot without a preview.
        /// </summary>
        private void addObjectToSpot(Entity entity, Spot spot, Str featureName, Str dotName)
        {
            var micromeshanimatorComp = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            var id = micromeshanimatorComp.meshAnimator.getName().String + "#" + micromeshanimatorComp.meshAnimator.getCurrentSequenceName();
            var descr = Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(id));
            if (descr != null)
            {
                var feature = descr.getFeature(featureName);
                if (feature != null)
                {
                    var createObj = feature.getActionByType(ActionFabric.str_createObject) as CreateObjectAction;
                    if (createObj != null && createObj.getDot() == dotName)
                    {
                        var createdEntity = createObj.createNewEntity(false);
                        var ma = createdEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator;
                        spot.addChild(ma.getBaseObject());

                        Vector3 pivot = Vector3.zero;
                        {
                            var dsc = createdEntity.getComponent<DotsComponent>(DotsComponent.index);
                            if (dsc != null)
                            {
                                var dot = dsc.getFirstDotByData(Dot.strPivot);
                                if (dot != null)
                                {
                                    pivot = dot.myPosition;
                                }
                            }
                        }
                        // Shifts the preview by minus its pivot dot so the pivot sits on the spot;
                        // z is set to -0.01 before negating, so a pivot of (2, 3, 5) gives (-2,
                        // -3, 0.01).
                        createdEntity.getComponent<TransformDataComponent>(TransformDataComponent.index).setPosition(-pivot.SetZ(-0.01f));

                        ma.removeCollider();
                        spot.addDestroyHandler(new HookHandler(delegate
                        {
                            Core.entityEngine.removeEntity(createdEntity);
                        }), null);
                    }
                }
            }
        }

        /// <summary>
        /// Activates the spot named after the dot's id and deactivates every other one; the event
        /// fires once per matching spot, so not at all when the dot has no spot.
        /// </summary>
        public void selectDot(Dot dot)
        {
            string objname = dot.myId.ToString();
            for (int i = 0; i < mySpotsForDots.size(); ++i)
            {
                if (mySpotsForDots[i].name == objname)
                {
                    mySpotsForDots[i].setActive(true);
                    Core.eventRouter.fireEvent<DotSelectedEvent>(new DotSelectedEvent(dot));
                }
                else
                {
                    mySpotsForDots[i].setActive(false);
                }
            }
        }

        /// <summary>
        /// Empty here; subclasses may parent the new spot.
        /// </summary>
        public virtual void _editor_addSpotForDotAsChild(Spot Spot)
        {
        }

        /// <summary>
        /// Destroys every existing spot, clears the editor's selection and builds a fresh spot,
        /// locked as usual, for each current dot. Without a DotsComponent nothing happens, and
        /// existing spots stay.
        /// </summary>
        public virtual void _editor_recreate_dots(IDotEditor dotEditor)
        {
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            if (dotsComponent != null)
            {
                // Removing from the end keeps the lower indices valid while the list shrinks.
                for (int i = mySpotsForDots.size() - 1; i >= 0; --i)
                {
                    var Spot = mySpotsForDots.removeByIndex(i);
                    Spot.destroy();
                }
                mySpotsForDots.clear();
                if (dotEditor != null)
                {
                    dotEditor.clearSelectedDot();
                }
                var dots = dotsComponent.myDots;
                int count = dots.size();
                for (int i = 0; i < count; ++i)
                {
                    addSpotForDot(myEntity, dots[i], dotEditor);
                }
            }
        }

        /// <summary>
        /// Selecting adds a full new set of spots without removing existing ones, so each select
        /// should be paired with a deselect, which destroys all spots and clears the editor's
        /// selection.
        /// </summary>
        public virtual void _editor_setSelected_dots(bool isSelected, IDotEditor dotEditor)
        {
            var dotsComponent = myEntity.getComponent<DotsComponent>(DotsComponent.index);
            if (dotsComponent != null)
            {
                var dots = dotsComponent.myDots;
                if (isSelected)
                {
                    int count = dots.size();
                    for (int i = 0; i < count; ++i)
                    {
                        addSpotForDot(myEntity, dots[i], dotEditor);
                    }
                }
                else
                {
                    for (int i = mySpotsForDots.size() - 1; i >= 0; --i)
                    {
                        var Spot = mySpotsForDots.removeByIndex(i);
                        Spot.destroy();
                    }
                    mySpotsForDots.clear();
                    if (dotEditor != null)
                    {
                        dotEditor.clearSelectedDot();
                    }
                }
            }
        }

        /// <summary>
        /// Drop handler: it re-enables the entity's collider and, when the dot is unlocked, writes
        /// the spot's local position back to the dot. Flips are undone the same way addSpotForDot
        /// applied them, and the dot keeps its z. It then fires DotMovedEvent and refreshes the
        /// frame, since the dot may now count as a moved global dot.
        /// </summary>
        private VoidDelegate stopSpotDragDropDelegate(Dot dot, Spot spot, MeshAnimatorComponent mac)
        {
            return delegate
            {
                _editor_enableCollider(true);
                if (!isDotMovingLocked(dot))
                {
                    bool isFlippedX = mac.meshAnimator.isFlippedX();
                    bool isFlippedY = mac.meshAnimator.isFlippedY();
                    float x;
                    if (isFlippedX)
                    {
                        x = -spot.transform.localPosition.x;
                    }
                    else
                    {
                        x = spot.transform.localPosition.x;
                    }
                    float y;
                    if (isFlippedY)
                    {
                        y = -spot.transform.localPosition.y;
                    }
                    else
                    {
                        y = spot.transform.localPosition.y;
                    }
                    dot.myPosition = new Vector3(x, y, dot.myPosition.z);
                    Core.eventRouter.fireEvent<DotMovedEvent>(new DotMovedEvent(dot));

                    spot.setFrame(getSpotFrameForDot(dot));
                }
            };
        }

        public abstract void setClickDelegate(VoidDelegate clickDelegate);

        public abstract void editMode(VoidDelegate clickDelegate, VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD, VoidDelegate hoverEnterDelegate, VoidDelegate hoverLeaveDelegate);

        public abstract void _editor_setSelected(bool isSelected, IDotEditor dotEditor);

        /// <summary>
        /// Creates a new entity with the standard component set, replaces myEntity with it and
        /// links this serializer through SerializerComponent so the entity can reach its
        /// serializer, as cloneEntity does.
        /// </summary>
        public virtual Entity createEntity()
        {
            myEntity = Core.entityEngine.createEntity();
            myEntity.addComponent(Core.entityEngine.createComponent<NameComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TagsComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<LabelComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<LayerComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TransformDataComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TransformComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<BlackboardComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TimeManagerComponent>());
            myEntity.addComponent(Core.entityEngine.createComponent<TweenComponent>());
            {
                var lupc = myEntity.addComponentAndReturn<LevelUnloadedPoliciesComponent>(Core.entityEngine.createComponent<LevelUnloadedPoliciesComponent>());
                lupc.myPolicies.add(_DestroyEntityPolicy);
            }
            {
                var off = myEntity.addComponentAndReturn<SerializerComponent>(Core.entityEngine.createComponent<SerializerComponent>());
                off.mySerializer = this;
            }
            return myEntity;
        }

        /// <summary>
        /// Copies by a JSON round trip. The entity's serializer writes into a fresh JsonSerializer,
        /// and a new serializer of the same runtime type builds a new entity and reads that JSON
        /// back. State that serialize does not write is not copied. A null from create makes this
        /// throw.
        /// </summary>
        public virtual Entity cloneEntity()
        {
            var js = new JsonSerializer();
            var serializer = myEntity.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer;
            serializer.serialize(js);
            var ent = this.create().createEntity();
            ent.getComponent<SerializerComponent>(SerializerComponent.index).mySerializer.unSerialize(js);
            return ent;
        }

        /// <summary>
        /// Activator needs a public parameterless constructor on the runtime type; any failure is
        /// swallowed and null is returned.
        /// </summary>
        public virtual CommonSerializer create()
        {
            try
            {
                return (CommonSerializer)Activator.CreateInstance(this.GetType());
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// This type also serves as the owner key that ties global dots to this entity.
        /// </summary>
        public virtual Str getObjectType()
        {
            return myEntity.getComponent<NameComponent>(NameComponent.index).GameObjectType;
        }

        /// <summary>
        /// Called with false on each drag step and with true on drop.
        /// </summary>
        public abstract void _editor_enableCollider(bool isEnabled);

        public abstract string getInfo();
    }
}
