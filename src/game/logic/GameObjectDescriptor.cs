/*
 * Loads game object descriptors from JSON and attaches them to entities, with a manager that also
 * holds entity factories, role-type handlers, per-role entity lists and craft recipes. A
 * descriptor is filled by unSerialize, registered with the manager under its role and under a
 * binding key built from name, sequence and objName, and later bound to an entity. bindEntity
 * picks the most specific descriptor for an entity's mesh name, sequence and NameComponent name,
 * stores it in a GameObjectDescriptorComponent and calls bind. bind and unbind push the entity
 * through the descriptor's features, the manager's role lists and the static hooks, in mirrored
 * order.
 */
using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.ee;
using UnityEngine;
using ni.@async;
using ni.animation.mesh;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.utils.math;

#region

using GameObject = UnityEngine.GameObject;
using Object = System.Object;
using ni.utils.str;

#endregion

namespace ni.game.logic
{
    /// <summary>
    /// Describes one kind of game object: its role, names, animation sequence, optional base roles
    /// and an ordered set of features that are bound to each entity using this descriptor.
    /// </summary>
    public class GameObjectDescriptor : serialization.ISerializable
    {
        private utils.str.Str myRole = utils.str.Str.Empty;
        private utils.str.Str myRoleType;
        private string mySelectorType;
        private utils.str.Str myName;
        private string myLocalizedName;
        private utils.str.Str mySequence;
        private string myObjName;
        private utils.str.Str myBindingKey;
        private utils.str.Str[] myBaseRole;
        private bool mySpotBlocker;
        /// <summary>
        /// Features in the order they are bound; kept in step with myFeaturesByName by addFeature
        /// and removeFeature.
        /// </summary>
        private readonly List<FeatureBase> myFeatures = new List<FeatureBase>();
        private readonly HashMap<utils.str.Str, FeatureBase> myFeaturesByName = new HashMap<utils.str.Str, FeatureBase>();

        public GameObjectDescriptor()
        {
        }

        public utils.str.Str getRole()
        {
            return myRole;
        }

        public utils.str.Str getName()
        {
            return myName;
        }

        /// <summary>
        /// Falls back to the raw name wrapped in percent signs when no localized name was loaded,
        /// e.g. name "lamp" gives "%lamp%".
        /// </summary>
        public string getLocalizedName()
        {
            if (utils.str.StringUtils.isValidString(myLocalizedName))
            {
                return myLocalizedName;
            }
            return "%" + getName() + "%";
        }

        public utils.str.Str getSequence()
        {
            return mySequence;
        }

        public string getObjName()
        {
            return myObjName;
        }

        public utils.str.Str getBindingKey()
        {
            return myBindingKey;
        }

        public bool isSpotBlocker()
        {
            return mySpotBlocker;
        }

        /// <summary>
        /// Returns whatever the map yields for an unknown name; the other lookups in this file
        /// treat that result as null.
        /// </summary>
        public FeatureBase getFeature(utils.str.Str featureName)
        {
            return myFeaturesByName[featureName];
        }

        public utils.str.Str getRoleType()
        {
            return myRoleType;
        }

        public string getSelectorType()
        {
            return mySelectorType;
        }
        
        public utils.str.Str[] getBaseRole()
        {
            return myBaseRole;
        }

        /// <summary>
        /// Reads every field from JSON, then derives the binding key and loads features; the key
        /// must be built after name, sequence and objName are read.
        /// </summary>
        public void unSerialize(serialization.JsonSerializer serializer)
        {
            myRole = serializer.getStr("role");
            myRoleType = serializer.getStr("roleType");
            mySelectorType = serializer.getString("selectorType", string.Empty);
            myName = serializer.getStr("name");
            myLocalizedName = serializer.getString("name.locale", null);
            mySequence = serializer.getStr("sequence");
            myObjName = serializer.getString("objName", string.Empty);
            utils.str.Str baseRole = serializer.getStr("baseRole");
            // myBaseRole stays null when no baseRole is given; otherwise "a;b" becomes the two
            // roles "a" and "b".
            if (!utils.str.Str.isNullOrEmpty(baseRole))
            {
                myBaseRole = baseRole.split(';');
            }
            mySpotBlocker = serializer.getBool("spotBlocker", false);

            // Builds the binding key as name#sequence$objName, leaving out empty parts: name
            // "door", sequence "open", objName "d1" gives "door#open$d1"; with no sequence it is
            // "door$d1". bindEntity looks descriptors up by these same shapes.
            string name = myName.String;
            if (!utils.str.Str.isNullOrEmpty(mySequence))
            {
                name += ("#" + mySequence);
            }
            if (!string.IsNullOrEmpty(myObjName))
            {
                name += ("$" + myObjName);
            }
            myBindingKey = utils.str.Str.create(name);
            
            serialization.JsonSerializer.Array features = serializer.getArray("features");
            if (!(features is null))
            {
                for (int i = 0; i < features.size(); i++)
                {
                    serialization.JsonSerializer feature = features.getItem(i);
                    FeatureBase featureBase = FeatureFabric.loadFromJson(feature);
                    addFeature(feature.getString("name", string.Empty), featureBase);
                }
            }
        }

        public void removeFeature(utils.str.Str name)
        {
            // Looks the feature up by name and removes that instance; an unknown name yields null
            // and nothing changes.
            FeatureBase oldFeature = myFeaturesByName[name];
            if (!(oldFeature is null))
            {
                removeFeature(oldFeature);
            }
        }

        public void removeFeature(FeatureBase feature)
        {
            // Walks backwards so RemoveAt does not shift unvisited items, removing every
            // reference-equal copy of the feature.
            for (int i = myFeatures.Count - 1; i >= 0; i--)
            {
                if (myFeatures[i] == feature)
                {
                    myFeatures.RemoveAt(i);
                }
            }

            myFeaturesByName.Remove(feature.getName());
        }

        /// <summary>
        /// Removing first keeps each feature in the list at most once and moves a re-added feature
        /// to the end. The map key comes from feature.getName().
        /// </summary>
        public void addFeature(string name, FeatureBase feature)
        {
            removeFeature(feature);
            myFeatures.Add(feature);
            myFeaturesByName.Add(feature.getName(), feature);
        }

        public void serialize(serialization.JsonSerializer serializer)
        {
        }

        /// <summary>
        /// Binds all features to the entity, then records the entity under this role in the
        /// manager, then invokes the global bind hook, so the hook sees a fully bound entity.
        /// </summary>
        public void bind(Entity entity)
        {
            // Builds a readable entity label for the log only: the NameComponent's object type
            // when present, else the entity's ToString, or "null".
            string entityStr = "null";
            if (entity != null)
            {
                NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
                entityStr = nameComponent != null ? nameComponent.GameObjectType.String : entity.ToString();
            }
            log.info(
                "Called GameObjectDescriptor.bind() for entity " + entityStr + ", myFeatures.Count = " +
                myFeatures.Count + ", myRole = " + myRole + ", myBindingKey = " + myBindingKey);

            for (int i = 0; i < myFeatures.Count; i++)
            {
                myFeatures[i].bind(entity);
            }

            Core.gameObjectDescriptorManager._addRole(myRole, entity);

            if (GameObjectDescriptorManager.bindHook != null)
            {
                GameObjectDescriptorManager.bindHook.Invoke(entity, this);
            }
        }

        /// <summary>
        /// Reverses bind: the unbind hook runs first while features and role membership are still
        /// in place, then features are unbound and the entity leaves the role list.
        /// </summary>
        public void unbind(Entity entity)
        {
            string entityStr = "null";
            if (entity != null)
            {
                NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
                entityStr = nameComponent != null ? nameComponent.GameObjectType.String : entity.ToString();
            }
            log.info(
                "Called GameObjectDescriptor.unbind() for entity " + entityStr + ", myFeatures.Count = " +
                myFeatures.Count + ", myRole = " + myRole + ", myBindingKey = " + myBindingKey);

            if (GameObjectDescriptorManager.unbindHook != null)
            {
                GameObjectDescriptorManager.unbindHook(entity, this);
            }

            for (int i = 0; i < myFeatures.Count; i++)
            {
                myFeatures[i].unbind(entity);
            }

            Core.gameObjectDescriptorManager._removeRole(myRole, entity);
        }
    }

    /// <summary>
    /// Central registry: descriptors by role and by binding key, entity factories and handlers, the
    /// live entity lists per role and craft recipes indexed by name and type.
    /// </summary>
    public class GameObjectDescriptorManager
    {
        /// <summary>
        /// Descriptors keyed by role, used by getDescriptor and createAndBindEntity.
        /// </summary>
        private readonly HashMap<utils.str.Str, GameObjectDescriptor> myRoles = new HashMap<utils.str.Str, GameObjectDescriptor>();
        /// <summary>
        /// Descriptors keyed by binding key (name#sequence$objName form), used by bindEntity and
        /// getGameObjectDescriptor.
        /// </summary>
        private readonly HashMap<utils.str.Str, GameObjectDescriptor> myBindings = new HashMap<utils.str.Str, GameObjectDescriptor>();

        private readonly HashMap<utils.str.Str, EntityFabric> myFabrics = new HashMap<utils.str.Str, EntityFabric>();
        private readonly HashMap<utils.str.Str, EntityFunction> myRoleTypeHandlers = new HashMap<utils.str.Str, EntityFunction>();

        /// <summary>
        /// Entities currently bound per role; filled by _addRole from GameObjectDescriptor.bind and
        /// emptied by _removeRole from unbind.
        /// </summary>
        private readonly HashMap<utils.str.Str, List<Entity>> myEntityRoles = new HashMap<utils.str.Str, List<Entity>>();

        /// <summary>
        /// Static hooks shared by all managers; bind calls bindHook after features are bound and
        /// unbind calls unbindHook before they are unbound.
        /// </summary>
        public static DelegateBindingHook bindHook;
        public static DelegateBindingHook unbindHook;

        private readonly HashMap<utils.str.Str, logic.craft.CraftRecipe> myCraftRecipesByName = new HashMap<utils.str.Str, craft.CraftRecipe>();
        private readonly HashMap<utils.str.Str, List<logic.craft.CraftRecipe>> myCraftRecipesByType = new HashMap<utils.str.Str, List<craft.CraftRecipe>>();
        private readonly List<utils.str.Str> myCraftRecipeTypes = new List<utils.str.Str>();
        private readonly List<logic.craft.CraftRecipe> myCraftRecipes = new List<craft.CraftRecipe>();

        public void registerRoleFabric(utils.str.Str role, EntityFabric fabric)
        {
            myFabrics.Add(role, fabric);
        }

        public void registerRoleTypeHandler(utils.str.Str roleType, EntityFunction handler)
        {
            myRoleTypeHandlers.Add(roleType, handler);
        }

        public EntityFunction getRoleTypeHandler(utils.str.Str roleType)
        {
            return myRoleTypeHandlers[roleType];
        }

        /// <summary>
        /// Registers a descriptor under both its role and its binding key, so it must be
        /// unserialized before this call.
        /// </summary>
        public void registerDescriptor(GameObjectDescriptor gameObjectDescriptor)
        {
            myRoles.Add(gameObjectDescriptor.getRole(), gameObjectDescriptor);
            myBindings.Add(gameObjectDescriptor.getBindingKey(), gameObjectDescriptor);
        }

        public GameObjectDescriptor getDescriptor(utils.str.Str role)
        {
            return myRoles[role];
        }

        /// <summary>
        /// Every recipe is appended to myCraftRecipes; the name index is assigned by indexer, so a
        /// later recipe with the same name replaces the earlier one there only.
        /// </summary>
        public void registerCraftDescriptor(serialization.JsonSerializer jsonCraft)
        {
            CraftRecipe craftRecipe = new CraftRecipe();
            craftRecipe.unSerialize(jsonCraft);
            utils.str.Str name = craftRecipe.getName();
            myCraftRecipes.Add(craftRecipe);
            myCraftRecipesByName[name] = craftRecipe;
            
            utils.str.Str type = craftRecipe.getType();
            // Recipes with an empty type are kept only in the list and name index. A new type is
            // recorded once, in the order types first appear.
            if (!utils.str.Str.isNullOrEmpty(type))
            {
                List<CraftRecipe> craftRecipesByType = myCraftRecipesByType[type];
                if (craftRecipesByType == null)
                {
                    craftRecipesByType = new List<craft.CraftRecipe>();
                    myCraftRecipesByType.Add(type, craftRecipesByType);
                    myCraftRecipeTypes.Add(type);
                }
                craftRecipesByType.Add(craftRecipe);
            }
        }

        public List<utils.str.Str> getCraftRecipeTypes()
        {
            return myCraftRecipeTypes;
        }
        
        public List<craft.CraftRecipe> getCraftRecipes()
        {
            return myCraftRecipes;
        }

        public craft.CraftRecipe getCraftRecipeByName(utils.str.Str recipeName)
        {
            return myCraftRecipesByName[recipeName];
        }
        
        public List<craft.CraftRecipe> getCraftRecipesByType(utils.str.Str recipeType)
        {
            return myCraftRecipesByType[recipeType];
        }

        /// <summary>
        /// Returns true as soon as one recipe of the type is available at the given access level.
        /// It expects the type to have a recipe list registered.
        /// </summary>
        public bool isAnyCraftRecipeAvailable(utils.str.Str recipeType, int accessLevel)
        {
            List<craft.CraftRecipe> recipes = getCraftRecipesByType(recipeType);
            for (int i = 0; i < recipes.Count; i++)
            {
                CraftRecipe recipe = recipes[i];
                if (recipe.isAvailable(accessLevel))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A shared default descriptor with empty role and no features.
        /// </summary>
        private GameObjectDescriptor myEmptyGameObjectDescriptor = new GameObjectDescriptor();

        public GameObjectDescriptor getEmptyDescriptor()
        {
            return myEmptyGameObjectDescriptor;
        }

        /// <summary>
        /// Creates an entity for a registered role: a role-specific factory wins, otherwise the
        /// entity is built from a MeshAnimatorSerializer named after the descriptor's name. A
        /// role-type handler may then adjust it, the descriptor's sequence is applied and the
        /// entity's transform is attached to the current level's grid layer. Returns null only when
        /// the role is not registered.
        /// </summary>
        public Entity createAndBindEntity(utils.str.Str role, bool bind = true)
        {
            GameObjectDescriptor gameObjectDescriptor = myRoles[role];
            if (gameObjectDescriptor == null)
            {
                Debug.LogError("Cannot find gameDescriptor for role = " + role);
                return null;
            }

            Entity entity;
            // first - fabric by role
            EntityFabric entityFabric = myFabrics[role];
            if (!(entityFabric is null))
            {
                entity = entityFabric();
            }
            else
            {
                // second - MeshAnimatorSerializer serializer
                serialization.MeshAnimatorSerializer meshAnimatorSerializer = new serialization.MeshAnimatorSerializer(gameObjectDescriptor.getName());
                entity = meshAnimatorSerializer.createEntity();
            }

            // A role type with no handler yields null and the step is skipped.
            EntityFunction typeHandler = myRoleTypeHandlers[gameObjectDescriptor.getRoleType()];
            if (!(typeHandler is null))
            {
                typeHandler(entity, role);
            }
            
            // Expects the created entity to have MeshAnimatorComponent and TransformComponent and
            // the current level object to be an EELevelObject.
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
            meshAnimator.setSequence(gameObjectDescriptor.getSequence());
            TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
            EELevelObject eeLevelObject = LevelObject.getLevelObject() as EELevelObject;
            eeLevelObject.getGridLayer().addChild(transformComponent.myTransform.gameObject);
            // Passing bind as false lets callers finish setting up the entity and call bindEntity
            // themselves.
            if (bind)
            {
                bindEntity(entity);
            }
            return entity;
        }

        public GameObjectDescriptor getGameObjectDescriptor(utils.str.Str descriptorName)
        {
            return myBindings[descriptorName];
        }

        /// <summary>
        /// Entities without a mesh animator are left unbound. A NameComponent is expected when the
        /// mesh animator is present.
        /// </summary>
        public void bindEntity(Entity entity)
        {
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (meshAnimatorComponent == null)
            {
                return;
            }
            NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
            utils.str.Str entityName = meshAnimatorComponent.meshAnimator.getName();
            // Lookup goes from most to least specific: name#sequence$objName, then name#sequence or
            // name$objName, then the bare name.
            string name1 = entityName.String + "#" + meshAnimatorComponent.meshAnimator.getCurrentSequenceName();
            string name = name1 + "$" + nameComponent.Name;
            GameObjectDescriptor gameObjectDescriptor = myBindings[utils.str.Str.create(name)];
            // Example: mesh "door" playing "open" on an entity named "d1" tries "door#open$d1",
            // then "door#open", then "door$d1", then "door", and stops without binding if none
            // matches.
            if (gameObjectDescriptor == null)
            {
                gameObjectDescriptor = myBindings[utils.str.Str.create(name1)] ?? myBindings[utils.str.Str.create(entityName.String + "$" + nameComponent.Name)];
                if (gameObjectDescriptor == null)
                {
                    gameObjectDescriptor = myBindings[entityName];
                    if (gameObjectDescriptor == null)
                    {
                        return;
                    }
                }
            }

            // Reuses an existing descriptor component but unbinds its old descriptor first, so the
            // old features, role list entry and unbind hook are released before the new one binds.
            GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (descriptorComponent == null)
            {
                descriptorComponent = entity.addComponentAndReturn<GameObjectDescriptorComponent>(Core.entityEngine.createComponent<GameObjectDescriptorComponent>());
            }
            else
            {
                if (descriptorComponent.myGameObjectDescriptor != null)
                {
                    descriptorComponent.myGameObjectDescriptor.unbind(entity);
                }
            }

            descriptorComponent.myGameObjectDescriptor = gameObjectDescriptor;
            gameObjectDescriptor.bind(entity);
        }

        /// <summary>
        /// Creates the role's list on first use. Adds without checking for duplicates, so binding
        /// the same entity twice under one role lists it twice.
        /// </summary>
        public void _addRole(utils.str.Str role, Entity entity)
        {
            List<Entity> entities = myEntityRoles[role];
            if (entities == null)
            {
                entities = new List<Entity>();
                myEntityRoles.Add(role, entities);
            }
            entities.Add(entity);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry; an unknown role is ignored.
        /// </summary>
        public void _removeRole(utils.str.Str role, Entity entity)
        {
            List<Entity> entities = myEntityRoles[role];
            if (!(entities is null))
            {
                entities.Remove(entity);
            }
        }

        /// <summary>
        /// Stores an empty list for an unknown role, so the caller holds the same live list that
        /// later binds add to.
        /// </summary>
        public List<Entity> getEntitiesWithRole(utils.str.Str role)
        {
            List<Entity> entities = myEntityRoles[role];
            if (entities is null)
            {
                entities = new List<Entity>();
                myEntityRoles.Add(role, entities);
            }
            return entities;
        }

        public delegate void DelegateBindingHook(Entity entity, GameObjectDescriptor god);

        /// <summary>
        /// Factory registered per role by registerRoleFabric; createAndBindEntity prefers it over
        /// building from the mesh serializer.
        /// </summary>
        public delegate Entity EntityFabric();

        /// <summary>
        /// Handler registered per role type; createAndBindEntity calls it with the new entity and
        /// the requested role.
        /// </summary>
        public delegate void EntityFunction(Entity entity, utils.str.Str role);
    }
}
