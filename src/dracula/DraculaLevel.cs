/*
 * Runs one game level: it adjusts entities as they load, adds visual effects to a few characters,
 * connects gameplay events to sounds and effects, and runs timed boosters. onEntityLoaded handles
 * each entity as it loads and records the worker base, which onLoaded later decorates if one was
 * found. After base.onLoaded, onLoaded builds the recipe map, registers craft watchers, the worker
 * factory, booster groups and event listeners. Boosters start and stop through BoosterEvent:
 * onStartBooster applies an effect and schedules one end job per group, and that job raises the
 * finishing BoosterEvent that onFinishBooster undoes. Craft bookkeeping lives in two maps keyed by
 * recipe, shared by the registration code and the periodic checks.
 */
namespace dracula
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using dracula.ui;
    using ni;
    using ni.algo.collection;
    using ni.animation.mesh;
    using ni.ai.b3;
    using ni.animation;
    using ni.animation.data;
    using ni.animation.layer;
    using ni.animation.mesh.states;
    using ni.animation.skeletal;
    using ni.api.controller;
    using ni.api.translator;
    using ni.api.ui;
    using ni.assets;
    using ni.assets.lua;
    using ni.assets.lua.pool;
    using ni.assets.utils;
    using ni.async;
    using ni.async.queue;
    using ni.audio;
    using ni.ee;
    using ni.ee.ai;
    using ni.ee.components;
    using ni.ee.observer;
    using ni.env;
    using ni.events;
    using ni.game;
    using ni.game.analytics;
    using ni.game.camera.components;
    using ni.game.@class;
    using ni.game.based;
    using ni.game.behaviour;
    using ni.game.easy;
    using ni.game.gameresources;
    using ni.game.gameresources.events;
    using ni.game.logic;
    using ni.game.logic.actions;
    using ni.game.logic.craft;
    using ni.game.logic.features;
    using ni.game.logic.heritage;
    using ni.game.logic.interaction;
    using ni.game.logic.workqueue;
    using ni.game.map.hexogen;
    using ni.game.model;
    using ni.game.spots;
    using ni.game.widgets;
    using ni.game.widgets.components.textfield;
    using ni.game.widgets.components.textfield.events;
    using ni.game.windows;
    using ni.pathfinding.astar;
    using ni.pathfinding.group;
    using ni.rect2d;
    using ni.sdk;
    using ni.sdk.achievement;
    using ni.serialization;
    using ni.storage;
    using ni.tween;
    using ni.tween.ease;
    using ni.tween.events;
    using ni.time;
    using ni.ui.image;
    using ni.utils;
    using ni.utils.calc;
    using ni.utils.math;
    using ni.utils.str;
    using Spine.Unity;
    using UnityEngine;

    /// <summary>
    /// Level object whose load, entity-load, editor and update hooks are overridden here; all other
    /// level behaviour comes from EELevelObject.
    /// </summary>
    public class DraculaLevel : EELevelObject
    {
        /// <summary>
        /// Entity of type workerbase recorded during loading; if several load, the last one wins.
        /// It stays null in editor mode because onEntityLoaded returns before reaching the check,
        /// and onLoaded then skips the base lights.
        /// </summary>
        public Entity myWorkerBase;
        /// <summary>
        /// False until the first unpausing GameplayPauseEvent after onLoaded, which fires the
        /// gameplay:started action exactly once and then sets this to true.
        /// </summary>
        private bool myStartGameplay;
        /// <summary>
        /// Listener for newly added gatherItem labels. It is non-null while the gather booster is
        /// active, and that also stops a second activation from gathering again or registering a
        /// duplicate listener. It is released when the booster finishes and when the level is
        /// destroyed.
        /// </summary>
        private IListenerHolder myAddLabelActionEventListenerHolder;

        /// <summary>
        /// Booster property names grouped by the integer value of their property. Slot 0 is never
        /// filled because only values from 1 to boostersCount are accepted, which is why the array
        /// has one extra element.
        /// </summary>
        private List<string>[] myBoosterNamesByGroup = new List<string>[DraculaSourcesConstants.boostersCount + 1];

        /// <summary>
        /// Pending end job for each booster group, indexed like myBoosterNamesByGroup. A non-null
        /// entry means that group's booster is still running, which isBoosterInProgress reports.
        /// </summary>
        private FunctionJob[] myBoosterEndJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];
        
        /// <summary>
        /// Speed multipliers that boosters replace with constants and reset to 1 when they end.
        /// They are static, so they outlive a level instance, and onLoaded resets all four to 1
        /// before anything else runs.
        /// </summary>
        public static float myCharacterRunSpeedCoeff = 1f;
        public static float myCharacterJobSpeedCoeff = 1f;
        public static float myWorkerRunSpeedCoeff = 1f;
        public static float myWorkerJobSpeedCoeff = 1f;

        /// <summary>
        /// Maps a game object type to the name of a sequence part whose base object is moved
        /// forward in z after load. The table is built once for the class.
        /// </summary>
        private static HashMap<Str, Str> myUpCorrectors = initUpCorrectors();

        
        /// <summary>
        /// For each recipe, the entities whose queueForWork cost includes that recipe's product;
        /// the periodic craft check walks this list.
        /// </summary>
        HashMap<CraftRecipe, List<Entity>> entityRequireCraft = new HashMap<CraftRecipe, List<Entity>>();
        /// <summary>
        /// For each recipe, a counter raised once per registration in addEntityRequiredCraft and
        /// lowered only by reduceRecipeRequirement; isRecipeNeeded compares it with zero.
        /// </summary>
        HashMap<CraftRecipe, int> requiredAmountOfCraft = new HashMap<CraftRecipe, int>();

        /// <summary>
        /// Str values created once when the class loads and reused for type comparisons, feature
        /// and blackboard lookups, sequence names and labels.
        /// </summary>
        static readonly Str strWorkerbase = Str.create("workerbase");
        static readonly Str strGrafinya = Str.create("grafinya");
        static readonly Str strLevelback1111 = Str.create("levelback1111");
        static readonly Str str_queueForWork_unbinded = Str.create("queueForWork.unbinded");
        static readonly Str str_autoCheckCost_unbinded = Str.create("autoCheckCost.unbinded");
        static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
        static readonly Str str_changeVariables = Str.create("changeVariables");
        static readonly Str str_sprayeffects = Str.create("sprayeffects");
        static readonly Str str_oldlamplighting1 = Str.create("oldlamplighting1");
        static readonly Str str_baselights = Str.create("baselights");
        static readonly Str str_zombie = Str.create("zombie");
        static readonly Str str_worker = Str.create("worker");
        static readonly Str str_idle0 = Str.create("idle0");
        static readonly Str str_work4 = Str.create("work4");
        static readonly Str str_work5 = Str.create("work5");
        static readonly Str str_run0 = Str.create("run0");
        static readonly Str str_queueForWork = Str.create("queueForWork");
        static readonly Str str_autoCheckCost = Str.create("autoCheckCost");
        static readonly Str str_workCompleted = Str.create("workCompleted");
        static readonly Str str_itemProduction = Str.create("itemProduction");
        static readonly Str str_autoproduction = Str.create("autoproduction");
        static readonly Str str_returnedToBase = Str.create("returnedToBase");
        static readonly Str str_click = Str.create("click");
        static readonly Str str_gatherItem = Str.create("gatherItem");
        
        /// <summary>
        /// The three variables each amulet booster raises: the constant base name with suffixes 0,
        /// 1 and 2, in that order.
        /// </summary>
        private static readonly Str[] str_boosterWoodAmuletVariables = { Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + 0), Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + 1), Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + 2) };
        private static readonly Str[] str_boosterStoneAmuletVariables = { Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + 0), Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + 1), Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + 2) };

        public DraculaLevel()
        {
        }

        /// <summary>
        /// Wraps both strings in Str before inserting, so the keys match the Str game object types
        /// that onLoaded looks up.
        /// </summary>
        private static void mapAdd(HashMap<Str, Str> map, string key, string value)
        {
            map.Add(Str.create(key), Str.create(value));
        }

        /// <summary>
        /// Builds the up-correction table: the five bridge types use idle1Up, escalator uses
        /// work0Up and the three web types use work1Up. onLoaded splits each value into a sequence
        /// name and the full part name.
        /// </summary>
        private static HashMap<Str, Str> initUpCorrectors()
        {
            HashMap<Str, Str> result = new HashMap<Str, Str>();

            mapAdd(result, "bridge0", "idle1Up");
            mapAdd(result, "bridge1", "idle1Up");
            mapAdd(result, "bridge2", "idle1Up");
            mapAdd(result, "bridge3", "idle1Up");
            mapAdd(result, "bridge4", "idle1Up");
            mapAdd(result, "escalator", "work0Up");
            mapAdd(result, "web0", "work1Up");
            mapAdd(result, "web1", "work1Up");
            mapAdd(result, "web2", "work1Up");

            return result;
        }

        /// <summary>
        /// Editor setup ignores the requested grid size and only prepares the level structure,
        /// passing null.
        /// </summary>
        public override void prepareForEditor(int xSize, int ySize)
        {
            this.prepareStructure(null);
        }

        /// <summary>
        /// Classifies a building type. The four shops and the laboratory can be repaired and
        /// upgraded, the three bases can only be repaired, and any other type, null included, gets
        /// false for both. Matching is exact and case sensitive.
        /// </summary>
        public static void isBuildingForRepairOrUpgrade(string type, out bool isForRepair, out bool isForUpgrade)
        {
            if (type == "bloodburgershop" || type == "sawmillshop" || type == "quarryshop" || type == "mintshop" ||
                type == "laboratory")
            {
                isForRepair = true;
                isForUpgrade = true;
                return;
            }

            if (type == "biobase" || type == "frankebase" || type == "masterbase")
            {
                isForRepair = true;
                isForUpgrade = false;
                return;
            }

            isForRepair = false;
            isForUpgrade = false;
        }

        /// <summary>
        /// Called for each loaded entity. After the base handling, editor mode returns here, so
        /// none of the runtime changes below happen in the editor.
        /// </summary>
        protected override void onEntityLoaded(int layer, Entity entity)
        {
            base.onEntityLoaded(layer, entity);

            if (Core.EDITOR_MODE) return;

            // Every loaded entity is expected to have a NameComponent. The three checks are
            // separate ifs, but since the type names differ, an entity matches at most one.
            NameComponent n = entity.getComponent<NameComponent>(NameComponent.index);
            if (n.GameObjectType == strWorkerbase)
            {
                myWorkerBase = entity;
            }

            if (n.GameObjectType == strGrafinya)
            {
                customizeGrafinya(entity);
            }

            if (n.GameObjectType == strLevelback1111)
            {
                // The background entity is removed in a zero-delay job rather than inside this
                // load callback. Its unload policies are applied first when it has them.
                Core.jobProcessor.queueJob(0, delegate
                {
                    LevelUnloadedPoliciesComponent livp = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                    if (livp != null) livp.apply(entity);
                    Core.entityEngine.removeEntity(entity);
                }, "removeback");
            }
            return;
        }

        /// <summary>
        /// Adds two overlay effects to the grafinya animator: a spray shown as part of its work4
        /// sequence and a lamp glow shown as part of work5. Each overlay reuses its own idle0
        /// frames under the work name, starts disabled, and is placed or animated by the
        /// sequence-changed delegate registered at the end.
        /// </summary>
        void customizeGrafinya(Entity entity)
        {
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimatorImpl animator = (MeshAnimatorImpl)mac.meshAnimator;

            // The spray animator gets a work4 sequence copied from its idle0, so the part's
            // sequence name matches the host sequence it is attached to.
            MeshAnimatorImpl sprayMeshAnimator = (MeshAnimatorImpl)MeshAnimator.createFromResource(str_sprayeffects, true);
            ni.animation.mesh.Sequence seq = sprayMeshAnimator.getSequence(str_idle0);
            sprayMeshAnimator._sys_addSequence(str_work4, seq);
            animator.addSequencePart(str_work4, str_sprayeffects, sprayMeshAnimator, Vector3.zero);
            sprayMeshAnimator.setSequence(str_work4, false);
            sprayMeshAnimator.setEnabled(false);

            MeshAnimatorImpl lamplightingMeshAnimator = (MeshAnimatorImpl)MeshAnimator.createFromResource(str_oldlamplighting1, true);
            // Keeps the lamp's hue, saturation and lightness but sets alpha to 0, so it starts
            // invisible until the tween below fades it in.
            Vector4 hsla = lamplightingMeshAnimator.getHSLA();
            lamplightingMeshAnimator.setHSLA(new Vector4(hsla.x, hsla.y, hsla.z, 0f));
            seq = lamplightingMeshAnimator.getSequence(str_idle0);
            lamplightingMeshAnimator._sys_addSequence(str_work5, seq);
            animator.addSequencePart(str_work5, str_oldlamplighting1, lamplightingMeshAnimator, Vector3.zero);
            lamplightingMeshAnimator.setSequence(str_work5, false);
            lamplightingMeshAnimator.setEnabled(false);
            lamplightingMeshAnimator.setFlipped(false, false);
            lamplightingMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            // The lamp has one fixed, unflipped placement, unlike the spray, which is placed again
            // for each camera index.
            lamplightingMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.18f, 0.05f, -0.1f);
            lamplightingMeshAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);

            // Timeline for one lamp flash: a 0.25 delay, a 0.5 fade in, a 2.75 hold and a 0.5 fade
            // out, 4 in total.
            ITween[] track =
            {
                new TweenDelay(0.25f),
                TweenEffects.alphaEffect(lamplightingMeshAnimator, true, 0f, 1f, 0.5f, EaseCubic.easeIn),
                new TweenDelay(2.75f),
                TweenEffects.alphaEffect(lamplightingMeshAnimator, true, 1f, 0f, 0.5f, EaseCubic.easeOut),
            };
            TweenChain tween = new TweenChain(track);
            // On completion the chain removes itself from the tween engine and rewinds, so the
            // next switch to work5 can add the same chain again and replay it from the start.
            tween.setTweenCompletedDelegate(delegate
            {
                TweenEngine.removeTween(tween);
                tween.rewind();
            });

            // Runs on every sequence change of the host animator; only work4 and work5 trigger
            // anything.
            animator.setChangedSequenceDelegate(delegate
            {
                if (animator.getCurrentSequenceName() == str_work4)
                {
                    // The camera index selects one of eight placements for the spray, and indexes
                    // 3 to 6 also mirror it horizontally. An index outside 0 to 7 leaves the
                    // previous placement unchanged.
                    switch (animator.getCameraIndex())
                    {
                        case 0:
                            sprayMeshAnimator.setFlipped(false, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 332f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.74f, 0.1f, -0.1f);
                            break;
                        case 1:
                            sprayMeshAnimator.setFlipped(false, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 9f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.62f, 0.49f, -0.1f);
                            break;
                        case 2:
                            sprayMeshAnimator.setFlipped(false, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 77f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0f, 0.65f, 0.001f);
                            break;
                        case 3:
                            sprayMeshAnimator.setFlipped(true, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.64f, 0.45f, -0.1f);
                            break;
                        case 4:
                            sprayMeshAnimator.setFlipped(true, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 25f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.78f, 0.14f, -0.1f);
                            break;
                        case 5:
                            sprayMeshAnimator.setFlipped(true, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 57f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.55f, -0.21f, -0.1f);
                            break;
                        case 6:
                            sprayMeshAnimator.setFlipped(true, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 102f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.07f, -0.4f, -0.1f);
                            break;
                        case 7:
                            sprayMeshAnimator.setFlipped(false, false);
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 299f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.58f, -0.25f, -0.1f);
                            break;
                    }
                }
                else if (animator.getCurrentSequenceName() == str_work5)
                {
                    // Starts the lamp flash each time work5 becomes the current sequence.
                    TweenEngine.addTween(tween);
                }
            });
        }

        /// <summary>
        /// Returns the entity's queueForWork feature. It returns null when the blackboard holds the
        /// queueForWork.unbinded key, when there is no descriptor, or when the descriptor lacks the
        /// feature. Every entity passed in must have a BlackboardComponent. Callers treat null as
        /// the signal that the entity no longer needs craft checks.
        /// </summary>
        FeatureBase getQueueForWorkFeature(Entity entity)
        {
            BlackboardComponent bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (bb.myBlackboard.Contains(str_queueForWork_unbinded)) return null;
            GameObjectDescriptorComponent n = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (n != null) return n.myGameObjectDescriptor.getFeature(str_queueForWork);
            return null;
        }

        /// <summary>
        /// Same rules as getQueueForWorkFeature, applied to the autoCheckCost feature and its own
        /// unbinded key.
        /// </summary>
        FeatureBase getAutoCheckCostFeature(Entity entity)
        {
            BlackboardComponent bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (bb.myBlackboard.Contains(str_autoCheckCost_unbinded)) return null;
            GameObjectDescriptorComponent n = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (n != null) return n.myGameObjectDescriptor.getFeature(str_autoCheckCost);
            return null;
        }

        /// <summary>
        /// Counterpart of the increment in addEntityRequiredCraft; isRecipeNeeded reports false
        /// once this count reaches 0 or less.
        /// </summary>
        public void reduceRecipeRequirement(CraftRecipe recipe)
        {
            requiredAmountOfCraft[recipe]--;
        }

        /// <summary>
        /// Registers an entity as waiting on a recipe. It creates the list the first time the map
        /// gives null for the recipe, raises the needed count and appends the entity. Registering
        /// the same pair twice adds the entity twice and counts it twice.
        /// </summary>
        void addEntityRequiredCraft(CraftRecipe recipe, Entity entity)
        {
            List<Entity> entities = entityRequireCraft[recipe];
            if(entities == null)
            {
                entities = new List<Entity>();
                entityRequireCraft[recipe] = entities;
            }
            requiredAmountOfCraft[recipe]++;
            entities.Add(entity);
        }

        /// <summary>
        /// Removes one occurrence of the entity from the recipe's list, creating an empty list if
        /// none exists yet. It leaves requiredAmountOfCraft unchanged, so removals alone never make
        /// isRecipeNeeded return false.
        /// </summary>
        void removeEntityRequiredCraft(CraftRecipe recipe, Entity entity)
        {
            List<Entity> entities = entityRequireCraft[recipe];
            if (entities == null)
            {
                entities = new List<Entity>();
                entityRequireCraft[recipe] = entities;
            }
            entities.Remove(entity);
        }

        public bool isRecipeNeeded(CraftRecipe recipe)
        {
            return requiredAmountOfCraft[recipe] > 0;
        }

        /// <summary>
        /// Scans the waiting entities from the end, so removals inside the loop don't shift
        /// unvisited entries, and drops any entity that has lost its queueForWork feature. The
        /// recipe is due when its first product's stock variable is exactly 0, the recipe is
        /// available at this level number and can be crafted now, and the entity still has the
        /// feature and no acceptedForWork entry. The first such entity fires
        /// CraftRecipeTimeToUseEvent and returns true; otherwise the result is false. For example,
        /// a stock of 2 gives false for every entity.
        /// </summary>
        public bool isTimeToUseCraftRecipe(CraftRecipe recipe)
        {
            List<Entity> entities = entityRequireCraft[recipe];
            if (entities == null) return false;
            for(int a=entities.Count-1; a>=0; a--)
            {
                Entity entity = entities[a];
                FeatureBase queueForWorkFeature = getQueueForWorkFeature(entity);
                if (queueForWorkFeature == null)
                {
                    removeEntityRequiredCraft(recipe, entity);
                }
                CalcVarBase v = Core.logicManager.getVariable(recipe.getCraftProduct()[0].getName());
                BlackboardComponent bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                if (TypeConvert.asFloat(v.getValue()) == 0f && recipe.isAvailable(getLevelNum()) && recipe.canBeCompletedCraft() && queueForWorkFeature != null && bb.myBlackboard[str_acceptedForWork] == null)
                {
                    Core.eventRouter.fireEvent<CraftRecipeTimeToUseEvent>(new CraftRecipeTimeToUseEvent(recipe));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the static speed coefficients before base loading. Outside the editor it then
        /// sets up the level's runtime behaviour.
        /// </summary>
        public override void onLoaded()
        {
            myCharacterRunSpeedCoeff = 1f;
            myCharacterJobSpeedCoeff = 1f;
            myWorkerRunSpeedCoeff = 1f;
            myWorkerJobSpeedCoeff = 1f;

            base.onLoaded();

            if (Core.EDITOR_MODE)
            {
                return;
            }

            // Maps each product name to its recipe, keyed by each recipe's first product; if two
            // recipes share a first product, the later one in the list wins.
            HashMap<Str, CraftRecipe> craftRecipesMap = new HashMap<Str, CraftRecipe>();

            List<CraftRecipe> craftRecipes = Core.gameObjectDescriptorManager.getCraftRecipes();
            for(int a=0; a<craftRecipes.Count; a++)
            {
                CraftRecipe craftRecipe = craftRecipes[a];
                craftRecipesMap[craftRecipe.getCraftProduct()[0].getName()] = craftRecipe;
            }

            // Visits every entity that has both an animator and a name component, not only
            // workers.
            AutoArray<Entity> workers = Core.entityEngine.getEntitiesFor(Group.all(typeof(MeshAnimatorComponent), typeof(NameComponent)).get());
            for (int aaa=0; aaa<workers.size(); aaa++)
            {
                Entity entity = workers[aaa];
                NameComponent n = entity.getComponent<NameComponent>(NameComponent.index);

                MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (animator != null)
                {
                    // Types not in the correction table are expected to give a null or empty Str,
                    // which the check below skips.
                    Str upSequence = myUpCorrectors[n.GameObjectType];
                    if (!Str.isNullOrEmpty(upSequence))
                    {
                        // Splits the part name at the index from indexOfCapitalLetter. For
                        // work0Up, if that index points at the U (5), the sequence is work0 and
                        // the part is work0Up.
                        int ind = StringUtils.indexOfCapitalLetter(upSequence.String, 0);
                        MeshAnimator up = animator.meshAnimator._sys_getSequencePart(Str.create(upSequence.String.Substring(0, ind)), upSequence);
                        if (up != null)
                        {
                            // The z change is deferred to a zero-delay job. It keeps the part's
                            // world x and y and sets its z to the grid layer's z minus 69.
                            Core.jobProcessor.queueJob(0, delegate
                            {
                                Vector3 pos = up.getBaseObject().transform.position;
                                up.getBaseObject().transform.position = new Vector3(pos.x, pos.y, getGridLayer().transform.position.z - 69);
                            }, "up correction");
                        }
                    }

                    // Registers craft watchers for this entity's queueForWork costs; a null
                    // feature, whether unbound or absent, registers nothing.
                    getCraftRequirementsFromFeature(getQueueForWorkFeature(entity), craftRecipesMap, entity, animator);
                }
            }

            myStartGameplay = false;
            // Fires gameplay:started on the first unpause only; later pause and unpause pairs are
            // ignored because myStartGameplay stays true.
            this.listenEvents<GameplayPauseEvent>(delegate(GameplayPauseEvent evt)
            {
                if (!evt.myPaused && !myStartGameplay)
                {
                    Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("gameplay:started"));
                    myStartGameplay = true;
                }
            });

            // Adds each produced amount to the variable named after the resource; when
            // tryGetVariable gives null, nothing is added.
            this.listenEvents<ResourceProducedEvent>(delegate(ResourceProducedEvent evt)
            {
                CalcVarBase v = Core.logicManager.tryGetVariable(evt.RESOURCE_NAME);
                if (v != null) v.inc(evt.AMOUNT);
            });

            // On level destroy, releases the gather listener if the gather booster was still
            // active, so the listener does not outlive the level.
            addDestroyHandler(delegate
            {
                if (myAddLabelActionEventListenerHolder != null)
                {
                    myAddLabelActionEventListenerHolder.unlisten();
                    myAddLabelActionEventListenerHolder = null;
                }
            });

            // The worker count is read from the worker logic variable and registered with the work
            // queue once at load. The delegate registered below builds a new worker entity each
            // time it is called.
            CalcVarBase workersAmount = Core.logicManager.getVariable(str_worker);
            Str runToWork = Str.create("runToWork");
            Core.gameObjectDescriptorManager.registerRoleFabric(str_worker, delegate
            {
                // Each worker uses the zombie animation starting on idle0, gets the runToWork
                // behaviour tree, takes its pivot from the pivot dot, and switches to run0 before
                // being returned.
                Entity worker = new MeshAnimatorSerializer(str_zombie, str_idle0).createEntity();
                WorkerBaseFeature.initWorkerEntity(worker, AIEngine.getBTree(runToWork));
                TransformDataComponent tfdc = worker.getComponent<TransformDataComponent>(TransformDataComponent.index);
                tfdc.pivot = DotsComponent.getDotAbsolutePositionForEntity(worker, Dot.strPivot);

                MeshAnimatorComponent mac = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                MeshAnimator ma = mac.meshAnimator;
                ma.setSequence(str_run0, false);
                return worker;
            });

            UnitWorkQueue.registerWorkersAmount(str_worker, (int)workersAmount.getValue());

            this.listenEvents<TagEvent>(delegate(TagEvent evt)
            {
            });

            // Routes booster starts and finishes to onStartBooster and onFinishBooster. It is
            // registered before the sound listener for the same event further down.
            this.listenEvents<BoosterEvent>(delegate(BoosterEvent evt)
            {
                if (evt.isStarted) onStartBooster(evt.boosterName);
                else onFinishBooster(evt.boosterName);
            });

            // Click feedback runs as a zero-delay gameplay job. An existing click tween is first
            // updated with int.MaxValue to push it to its end, then rewound and added again, so
            // repeated clicks restart it rather than running two copies. The first click creates
            // and stores the tween. Entities without a TweenComponent get no feedback.
            this.listenEvents<EntityClickEvent>(delegate(EntityClickEvent evt)
            {
                Core.gameplayProcessor.queueJob(0, delegate
                {
                    TweenComponent tc = evt.myEntity.getComponent<TweenComponent>(TweenComponent.index);
                    if (tc != null)
                    {
                        ITween tw = tc.getTween(str_click);
                        if (tw != null) tw.update(int.MaxValue);
                        else
                        {
                            tw = TweenEffects.createEntityTween(evt.myEntity, 0.8f, 1f, false, true);
                            tc.addTween(str_click, tw);
                        }
                        tw.rewind();
                        TweenEngine.addTween(tw);
                    }
                }, "EntityClickEvent");
            });

            // Collects booster groups from level properties. Any property whose name contains
            // booster. and whose value is a boxed int from 1 to boostersCount is added to that
            // group; other values are logged and null values skipped. For example,
            // booster.wood.amulet set to 2 goes into myBoosterNamesByGroup[2].
            List<Variable> properties = getProperties();
            for (int a=0; a<properties.Count; a++)
            {
                string propName = properties[a].getName();
                object propValueObject = getPropertyValue(propName);
                if (propName.Contains("booster."))
                {
                    if (propValueObject != null)
                    {
                        int propValue = (int)propValueObject;
                        if (propValue >= 1 && propValue <= DraculaSourcesConstants.boostersCount)
                        {
                            if (myBoosterNamesByGroup[propValue] == null) myBoosterNamesByGroup[propValue] = new List<string>();
                            myBoosterNamesByGroup[propValue].Add(propName);
                        }
                        else
                        {
                            Debug.LogError("Found booster with incorrect group: " + propName);
                        }
                    }
                }
            }

            // Only when a worker base was loaded: 500 ms later, a baselights entity is created on
            // the grid layer beside the base. It blinks once and then removes itself.
            if (myWorkerBase != null)
            {
                Core.gameplayProcessor.queueJob(500, delegate
                {
                    Entity bl = new MeshAnimatorSerializer(str_baselights, str_idle0).createEntity();
                    MeshAnimatorComponent macl = bl.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    MeshAnimator mal = macl.meshAnimator;
                    getGridLayer().addChild(mal.getBaseObject());

                    TransformDataComponent tfdcl = bl.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    TransformDataComponent tfdcb = myWorkerBase.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    MeshAnimatorComponent macb = myWorkerBase.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    bool flippedX = macb.meshAnimator.isFlippedX();
                    // The offset mirrors with the base. When unflipped, x is the base x minus
                    // 0.08; when flipped, it is the base x plus 0.08. y is 0.2 lower and z is 9
                    // higher, and the angle also switches between two fixed values by the flip.
                    tfdcl.x = tfdcb.x + (flippedX ? -1f : 1f) * (-0.08f);
                    tfdcl.y = tfdcb.y - 0.2f;
                    tfdcl.z = tfdcb.z + 9f;
                    tfdcl.setScale(1.4f, 1.4f);
                    tfdcl.setAngle(macb.meshAnimator.isFlippedX() ? 0.29670596f : 5.9864793f);
                    // Alpha is 0, so the light stays hidden until the fade-in starts.
                    mal.setHSLA(new Vector4(10f / 360f, 0.6f, 0.01f, 0f));
                    TransformComponent tfc = bl.getComponent<TransformComponent>(TransformComponent.index);
                    // Binds the transform data to the entity's transform, so the position, scale
                    // and angle set above reach the displayed object.
                    tfdcl._system_setUpdateTransform(tfc.myTransform);

                    // One blink: a 1 fade in, a 2 hold and a 1 fade out. On completion the entity
                    // is removed, and its unload policies are applied first when present.
                    ITween[] track = {
                        TweenEffects.alphaEffect(mal, true, 0f, 1f, 1f, EaseCubic.easeIn),
                        new TweenDelay(2f),
                        TweenEffects.alphaEffect(mal, true, 1f, 0f, 1f, EaseCubic.easeOut),
                    };
                    TweenChain blinking = new TweenChain(track);
                    blinking.setTweenCompletedDelegate(delegate
                    {
                        LevelUnloadedPoliciesComponent livp = bl.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                        if (livp != null) livp.apply(bl);
                        Core.entityEngine.removeEntity(bl);
                    });
                    TweenEngine.addTween(blinking);

                    // If the light's object is destroyed before the blink finishes, the chain is
                    // destroyed with it and stops driving the removed object.
                    mal.getBaseObject().addDestroyHandler(delegate
                    {
                        blinking.destroy();
                    });
                }, "workbase blinking");
            }

            // Plays a blocked-path sound whenever a path cannot be found.
            this.listenEvents<ImpossiblePathEvent>(delegate(ImpossiblePathEvent evt)
            {
                Core.audioManager.playSound("path_blocked", false, 8, false);
            });
            // Plays the start sound only for boosters that belong to a group; boosters without a
            // group start silently.
            this.listenEvents<BoosterEvent>(delegate(BoosterEvent evt)
            {
                if (evt.isStarted)
                {
                    int groupIndex = getBoosterGroup(evt.boosterName);
                    if (groupIndex > 0) Core.audioManager.playSound("craft_activated", false, 8, false);
                }
            });
            this.listenEvents<BoosterAvailableEvent>(delegate(BoosterAvailableEvent evt)
            {
                Core.audioManager.playSound("craft_activated", false, 8, false);
            });
            this.listenEvents<CheckMarkEvent>(delegate(CheckMarkEvent evt)
            {
                // Plays different sounds for adding and removing a check mark.
                Core.audioManager.playSound(evt.isAdded ? "queue_add" : "queue_remove", false, 8, false);
            });
            this.listenEvents<HouseBuildReadyEvent>(delegate(HouseBuildReadyEvent evt)
            {
                Core.audioManager.playSound("building_ready", false, 8, false);
            });
            this.listenEvents<ShowCraftPopupEvent>(delegate(ShowCraftPopupEvent evt)
            {
                Core.audioManager.playSound("craft_show", false, 8, false);
            });
            this.listenEvents<CraftCompleteEvent>(delegate(CraftCompleteEvent evt)
            {
                Core.audioManager.playSound("craft_create", false, 8, false);
            });
            this.listenEvents<WorkAcceptedEvent>(delegate(WorkAcceptedEvent evt)
            {
                switch (evt.worker.String)
                {
                    case "dog":
                        if (UnityEngine.Random.Range(0, 2) > 0)
                        {
                            Core.audioManager.playSoundPausable("dog_happily_barking", false, 8);
                        }
                        break;
                    case "worker":
                        int i = UnityEngine.Random.Range(-6, 6);
                        if (i > 0)
                        {
                            Core.audioManager.playSoundPausable("zombie_" + i, false, 8);
                        }
                        break;
                    case "master":
                        i = UnityEngine.Random.Range(0, 3);
                        if (i > 0)
                        {
                            Core.audioManager.playSoundPausable("master_" + i, false, 8);
                        }
                        break;
                    case "botanist":
                        i = UnityEngine.Random.Range(0, 2);
                        if (i > 0)
                        {
                            Core.audioManager.playSoundPausable("botanist_" + i, false, 8);
                        }
                        break;
                    case "franky":
                        i = UnityEngine.Random.Range(0, 3);
                        if (i > 0)
                        {
                            Core.audioManager.playSoundPausable("frenky_" + i, false, 8);
                        }
                        break;
                }
            });
            this.listenEvents<ResourcesAddedEvent>(delegate(ResourcesAddedEvent evt)
            {
                Core.audioManager.playSound("resource_get", false, 8, false);
            });
            this.listenEvents<ResourcesRemovedEvent>(delegate(ResourcesRemovedEvent evt)
            {
            });
        }

        /// <summary>
        /// True once the first unpause has happened since the last onLoaded.
        /// </summary>
        public bool isGameplayStarted()
        {
            return myStartGameplay;
        }

        /// <summary>
        /// For each cost variable of the queueForWork feature whose name is a known recipe product,
        /// registers the entity against that recipe and starts a periodic check. A null feature
        /// registers nothing, and cost entries that are not craft products are skipped.
        /// </summary>
        void getCraftRequirementsFromFeature(FeatureBase featureBase
            , HashMap<Str, CraftRecipe> recipesMap
            , Entity entity
            , MeshAnimatorComponent mac
            )
        {
            if (featureBase != null)
            {

                List<CalcVarBase> calcVars = featureBase.getCost();
                for (int i = 0; i < calcVars.Count; i++)
                {
                    CalcVarBase calcVarBase = calcVars[i];

                    CraftRecipe recipe = recipesMap[calcVarBase.getName()];
                    if (recipe != null)
                    {
                        addEntityRequiredCraft(recipe, entity);
                        // Declared before assignment because the closure cancels its own job; C#
                        // rejects reading a local inside its own initializer.
                        FunctionJob job = null;
                        // The first run comes after 2500 ms plus Range(250, 750), so between 2750
                        // and 3749 ms, which spreads out the checks for different entities.
                        job=Core.gameplayProcessor.queueJob(2500 + UnityEngine.Random.Range(250, 750), delegate
                        {
                            // Stops for good once the entity loses its queueForWork feature;
                            // otherwise it calls isTimeToUseCraftRecipe, which may fire the
                            // time-to-use event.
                            if (getQueueForWorkFeature(entity) == null)
                            {
                                removeEntityRequiredCraft(recipe, entity);
                                Core.gameplayProcessor.cancelJob(job);
                                return;
                            }
                            isTimeToUseCraftRecipe(recipe);
                        }, "check craft access", true);
                        // Destroying the entity's animator object also unregisters the entity and
                        // cancels the job, so no check keeps referring to a removed entity.
                        mac.meshAnimator.getBaseObject().addDestroyHandler(delegate
                        {
                            removeEntityRequiredCraft(recipe, entity);
                            Core.gameplayProcessor.cancelJob(job);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Applies a booster's effect by exact name, then schedules its end. A null name skips the
        /// effect but still reaches the group lookup, which returns 0 for it.
        /// </summary>
        void onStartBooster(string boosterName)
        {
            if (boosterName != null)
            {
                switch (boosterName)
                {
                    case "booster.wood.amulet":
                        // Each of the three wood variables rises by the booster increment, and
                        // missing variables are skipped. onFinishBooster restores their defaults
                        // instead of subtracting the increment.
                        for (int t = 0; t < str_boosterWoodAmuletVariables.Length; t++)
                        {
                            CalcVarBase v = Core.logicManager.getVariable(str_boosterWoodAmuletVariables[t]);
                            if (v != null)
                            {
                                v.inc(DraculaSourcesConstants.boosterWoodAmuletIncValue);
                            }
                        }
                        break;
                    case "booster.stone.amulet":
                        // Same as the wood booster for the three stone variables, using the stone
                        // increment.
                        for (int t = 0; t < str_boosterStoneAmuletVariables.Length; t++)
                        {
                            CalcVarBase v = Core.logicManager.getVariable(str_boosterStoneAmuletVariables[t]);
                            if (v != null)
                            {
                                v.inc(DraculaSourcesConstants.boosterStoneAmuletIncValue);
                            }
                        }
                        break;
                    // Speed boosters set the coefficient to a constant instead of multiplying it,
                    // so starting the same booster again does not stack.
                    case "booster.runspeed.amulet":
                        myCharacterRunSpeedCoeff = DraculaSourcesConstants.booster_runspeed_amulet;
                        break;
                    case "booster.jobspeed.amulet":
                        myCharacterJobSpeedCoeff = DraculaSourcesConstants.booster_jobspeed_amulet;
                        break;
                    // Completes work on every levelUpBoost-labelled building at once; the finish
                    // case has nothing to undo.
                    case "booster.levelup.amulet":
                        levelUpBuildings();
                        break;
                    case "booster.gather.amulet":
                        // Only the first activation gathers and starts listening. gatherItems
                        // collects the items labelled now, and the listener catches items labelled
                        // gatherItem later while the booster runs. Each new item has its collider
                        // removed at once and is gathered in a zero-delay job.
                        if (myAddLabelActionEventListenerHolder == null)
                        {
                            gatherItems();
                            myAddLabelActionEventListenerHolder = Core.eventRouter.registerListener<AddLabelActionEvent>(delegate (AddLabelActionEvent evn)
                            {
                                if (evn.label == str_gatherItem)
                                {
                                    MeshAnimatorComponent mac = evn.entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                                    MeshAnimator ma = mac.meshAnimator;
                                    ma.removeCollider();
                                    Core.jobProcessor.queueJob(0, delegate
                                    {
                                        gatherItem(evn.entity);
                                    }, "GatherItemJob");
                                }
                            });
                        }
                        break;
                    // Buildings with a pending production timer produce right away.
                    case "booster.produce.amulet":
                        itemProductionBuildings();
                        break;
                    // Both production features get the booster coefficient and restarted timers;
                    // finishing sets the coefficient back to 1.
                    case "booster.productionspeed.amulet":
                        itemProductionSpeed(DraculaSourcesConstants.booster_productionspeed_amulet);
                        autoproductionSpeed(DraculaSourcesConstants.booster_productionspeed_amulet);
                        break;
                    case "booster.worker.runspeed.amulet":
                        myWorkerRunSpeedCoeff = DraculaSourcesConstants.booster_worker_runspeed_amulet;
                        break;
                    case "booster.worker.jobspeed.amulet":
                        myWorkerJobSpeedCoeff = DraculaSourcesConstants.booster_worker_jobspeed_amulet;
                        break;
                    // Registers booster_worker_add_amulet extra workers and announces the new
                    // count of workers at the base.
                    case "booster.worker.add.amulet":
                        UnitWorkQueue.registerWorkersAmount(str_worker, DraculaSourcesConstants.booster_worker_add_amulet);
                        Core.eventRouter.fireEvent<WorkersAmountAtBaseChangedEvent>(new WorkersAmountAtBaseChangedEvent(str_worker, UnitWorkQueue.getWorkersAtBaseCount(str_worker)));
                        break;
                }
            }
            // Timing applies only to boosters in a group. Starting any booster of a group first
            // cancels that group's pending end job, so a second start in the group replaces the
            // earlier countdown, and the cancelled booster gets no finishing event. A duration of
            // 0 leaves the group with no end job.
            int amuletNum = getBoosterGroup(boosterName);
            if(amuletNum>=1)
            {
                if (myBoosterEndJobs[amuletNum] != null)
                {
                    Core.gameplayProcessor.cancelJob(myBoosterEndJobs[amuletNum]);
                    myBoosterEndJobs[amuletNum] = null;
                }
                int boosterTimeInMills = getBoosterTimeInMilliseconds(boosterName);
                if (boosterTimeInMills > 0)
                {
                    // When the time runs out, the job clears its slot, which marks the group idle
                    // for isBoosterInProgress. It then fires a finishing BoosterEvent, which the
                    // listener in onLoaded routes to onFinishBooster. For example, a run-speed
                    // booster in group 1 holds slot 1 for its duration, after which the slot
                    // becomes null and myCharacterRunSpeedCoeff returns to 1.
                    myBoosterEndJobs[amuletNum] = Core.gameplayProcessor.queueJob(boosterTimeInMills, delegate
                    {
                        if(myBoosterEndJobs[amuletNum] != null)
                        {
                            Core.gameplayProcessor.cancelJob(myBoosterEndJobs[amuletNum]);
                            myBoosterEndJobs[amuletNum] = null;
                        }
                        Core.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, false));
                    }, "WaitForBoosterEndJob");
                }
            }
            
        }

        /// <summary>
        /// Undoes each booster's effect by exact name; levelup and produce are one-shot and have
        /// nothing to undo, and unknown names do nothing. It does not touch the end-job slots,
        /// which the end job or the next start in the group clears.
        /// </summary>
        void onFinishBooster(string boosterName)
        {
            switch (boosterName)
            {
                case "booster.wood.amulet":
                    for (int t = 0; t < str_boosterWoodAmuletVariables.Length; t++)
                    {
                        CalcVarBase v = Core.logicManager.getVariable(str_boosterWoodAmuletVariables[t]);
                        if (v != null)
                        {
                            // Returns each variable to its default instead of subtracting the
                            // increment.
                            v.setDefaultValue();
                        }
                    }
                    break;
                case "booster.stone.amulet":
                    for (int t = 0; t < str_boosterStoneAmuletVariables.Length; t++)
                    {
                        CalcVarBase v = Core.logicManager.getVariable(str_boosterStoneAmuletVariables[t]);
                        if (v != null)
                        {
                            v.setDefaultValue();
                        }
                    }
                    break;
                case "booster.runspeed.amulet":
                    myCharacterRunSpeedCoeff =  1f;
                    break;
                case "booster.jobspeed.amulet":
                    myCharacterJobSpeedCoeff = 1f;
                    break;
                case "booster.levelup.amulet":
                    break;
                case "booster.gather.amulet":
                    // Stops catching newly labelled items; items already gathered stay gathered.
                    if (myAddLabelActionEventListenerHolder != null)
                    {
                        myAddLabelActionEventListenerHolder.unlisten();
                        myAddLabelActionEventListenerHolder = null;
                    }
                    break;
                case "booster.produce.amulet":
                    break;
                case "booster.productionspeed.amulet":
                    itemProductionSpeed(1f);
                    autoproductionSpeed(1f);
                    break;
                case "booster.worker.runspeed.amulet":
                    myWorkerRunSpeedCoeff = 1f;
                    break;
                case "booster.worker.jobspeed.amulet":
                    myWorkerJobSpeedCoeff = 1f;
                    break;
                case "booster.worker.add.amulet":
                    // Removes one worker registration and announces the new count of workers at
                    // the base.
                    UnitWorkQueue.unRegisterWorkersAmount(str_worker, 1);
                    Core.eventRouter.fireEvent<WorkersAmountAtBaseChangedEvent>(new WorkersAmountAtBaseChangedEvent(str_worker, UnitWorkQueue.getWorkersAtBaseCount(str_worker)));
                    break;
            }
        }

        /// <summary>
        /// Runs the workCompleted actions of every entity labelled levelUpBoost. Walking from the
        /// end keeps the loop valid if those actions remove the entity from the list. Each labelled
        /// entity must have a descriptor component.
        /// </summary>
        void levelUpBuildings()
        {
            List<Entity> entities = LabelComponent.getEntityList(Str.create("levelUpBoost"));
            for (int a = entities.Count - 1; a >= 0; a--)
            {
                Entity entity = entities[a];
                GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase fb = god.myGameObjectDescriptor.getFeature(str_workCompleted);
                if (fb != null)
                {
                    fb.doActions(entity);
                }
            }
        }

        /// <summary>
        /// Handles itemProduction-labelled entities whose production timer is running. A
        /// non-repeatable timer is cancelled first so it cannot produce a second time later, then
        /// the actions run now; a repeatable timer keeps running after this extra output.
        /// </summary>
        void itemProductionBuildings()
        {
            List<Entity> entities = LabelComponent.getEntityList(str_itemProduction);

            for (int a = entities.Count - 1; a >= 0; a--)
            {
                Entity entity = entities[a];
                GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase fb = god.myGameObjectDescriptor.getFeature(str_itemProduction);
                if (fb != null && fb.hasTimerJob(entity))
                {
                    if (!fb.isTimerRepeatable()) fb.cancelTimerJob(entity);
                    fb.doActions(entity);
                }
            }
        }

        /// <summary>
        /// Gathers every item currently labelled gatherItem, walking from the end for the same
        /// reason as levelUpBuildings.
        /// </summary>
        void gatherItems()
        {
            List<Entity> entities = LabelComponent.getEntityList(str_gatherItem);
            for (int a = entities.Count - 1; a >= 0; a--)
            {
                gatherItem(entities[a]);
            }
        }

        /// <summary>
        /// Finishes an item as if a worker had collected it. It cancels any queued work by the
        /// queueForWork actor on the item, runs workCompleted, then runs returnedToBase. If
        /// returnedToBase has a changeVariables action with at least one variable, a
        /// ResourcesAddedEvent is fired for the worker base, and onLoaded's listener plays
        /// resource_get for it.
        /// </summary>
        void gatherItem(Entity entity)
        {
            GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            FeatureBase queueForWork = god.myGameObjectDescriptor.getFeature(str_queueForWork);
            if (queueForWork != null)
            {
                QueueForWorkAction aqf = queueForWork.getActionByType(str_queueForWork) as QueueForWorkAction;
                if (aqf != null) UnitWorkQueue.cancelWorkOnItem(entity, aqf.myActor);
            }
            FeatureBase workCompleted = god.myGameObjectDescriptor.getFeature(str_workCompleted);
            if (workCompleted != null)
            {
                workCompleted.doActions(entity);
            }
            FeatureBase returnedToBase = god.myGameObjectDescriptor.getFeature(str_returnedToBase);
            if (returnedToBase != null)
            {
                returnedToBase.doActions(entity);
                ActionBase ead = returnedToBase.getActionByType(str_changeVariables);
                if (ead != null)
                {
                    List<CalcVarBase> returned = ((ChangeVariablesAction)ead).myVariables;
                    if (returned.Count > 0)
                    {
                        Core.eventRouter.fireEvent<ResourcesAddedEvent>(new ResourcesAddedEvent(myWorkerBase, returned));
                    }
                }
            }
        }

        /// <summary>
        /// Applies a timer coefficient to the itemProduction feature of each
        /// itemProduction-labelled entity and restarts its timer, so the new rate takes effect at
        /// once; a coefficient of 1 restores the normal rate.
        /// </summary>
        void itemProductionSpeed(float coeff)
        {
            List<Entity> entities = LabelComponent.getEntityList(str_itemProduction);
            for (int a = entities.Count - 1; a >= 0; a--)
            {
                Entity entity = entities[a];
                GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase fb = god.myGameObjectDescriptor.getFeature(str_itemProduction);
                if (fb != null)
                {
                    fb.setTimerCoeff(coeff);
                    fb.restartTimerJob(entity);
                }
            }
        }

        /// <summary>
        /// Same as itemProductionSpeed but for the autoproduction feature; the entities are still
        /// taken from the itemProduction label.
        /// </summary>
        void autoproductionSpeed(float coeff)
        {
            List<Entity> entities = LabelComponent.getEntityList(str_itemProduction);
            for (int a = entities.Count - 1; a >= 0; a--)
            {
                Entity entity = entities[a];
                GameObjectDescriptorComponent god = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase fb = god.myGameObjectDescriptor.getFeature(str_autoproduction);
                if (fb != null)
                {
                    fb.setTimerCoeff(coeff);
                    fb.restartTimerJob(entity);
                }
            }
        }

        /// <summary>
        /// The index is a booster group from 1 to boostersCount; the result is true while that
        /// group's end job is pending.
        /// </summary>
        public bool isBoosterInProgress(int index)
        {
            return myBoosterEndJobs[index] != null;
        }

        /// <summary>
        /// Returns null for groups that received no booster properties, and always for group 0.
        /// </summary>
        public List<string> getBoosterNamesByGroup(int groupIndex)
        {
            return myBoosterNamesByGroup[groupIndex];
        }

        /// <summary>
        /// Returns 0 when the group has no list.
        /// </summary>
        public int getBoostersAmountInGroup(int groupIndex)
        {
            List<string> boosters = getBoosterNamesByGroup(groupIndex);
            if (boosters != null) return boosters.Count;
            return 0;
        }

        /// <summary>
        /// Removes the name from the first group that holds it. If no other group holds it,
        /// getBoosterGroup then returns 0, so starting that booster no longer schedules an end or
        /// plays the start sound.
        /// </summary>
        public void removeBooster(string boosterName)
        {
            for(int boosterGroupIndex = 1; boosterGroupIndex <= DraculaSourcesConstants.boostersCount; boosterGroupIndex++)
            {
                if (myBoosterNamesByGroup[boosterGroupIndex] != null && myBoosterNamesByGroup[boosterGroupIndex].Contains(boosterName))
                {
                    myBoosterNamesByGroup[boosterGroupIndex].Remove(boosterName);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the lowest group index whose list contains the name, or 0 when none does; 0 is
        /// the value onStartBooster and the sound listener treat as having no group.
        /// </summary>
        public int getBoosterGroup(string boosterName)
        {
            for (int boosterGroupIndex = 1; boosterGroupIndex <= DraculaSourcesConstants.boostersCount; boosterGroupIndex++)
            {
                if (myBoosterNamesByGroup[boosterGroupIndex] != null && myBoosterNamesByGroup[boosterGroupIndex].Contains(boosterName))
                {
                    return boosterGroupIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the duration for each booster name, which onStartBooster passes to the gameplay
        /// job queue as milliseconds. Unknown names give 0, so no end job is scheduled for them.
        /// </summary>
        public int getBoosterTimeInMilliseconds(string boosterName)
        {
            switch (boosterName)
            {
                case "booster.wood.amulet":
                    return DraculaSourcesConstants.boosterWoodAmuletTime;
                case "booster.stone.amulet":
                    return DraculaSourcesConstants.boosterStoneAmuletTime;
                case "booster.runspeed.amulet":
                    return DraculaSourcesConstants.boosterRunspeedAmuletTime;
                case "booster.jobspeed.amulet":
                    return DraculaSourcesConstants.boosterJobspeedAmuletTime;
                case "booster.worker.runspeed.amulet":
                    return DraculaSourcesConstants.boosterWorkerRunspeedAmuletTime;
                case "booster.worker.jobspeed.amulet":
                    return DraculaSourcesConstants.boosterWorkerJobspeedAmuletTime;
                case "booster.worker.add.amulet":
                    return DraculaSourcesConstants.boosterWorkerAddAmuletTime;
                case "booster.levelup.amulet":
                    return DraculaSourcesConstants.boosterLevelupAmuletTime;
                case "booster.gather.amulet":
                    return DraculaSourcesConstants.boosterGatherAmuletTime;
                case "booster.produce.amulet":
                    return DraculaSourcesConstants.boosterProduceAmuletTime;
                case "booster.productionspeed.amulet":
                    return DraculaSourcesConstants.boosterProductionspeedAmuletTime;
            }
            return 0;
        }

        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
        }
    }
}
