/*
 * An action that adds or removes selection markers through ObjectSelector under its own fixed
 * selector name. It acts on every entity named by the inherited myObjName and on every entity
 * holding the configured role, then signals completion.
 */
using ni.game.journal;
using ni.utils.str;
using ni.game.logic.actions;
using ni.serialization;
using ni.ee;
using ni.@async;
using ni.game.logic.features;
using System.Collections.Generic;
using ni.ee.components;
using ni;

namespace dracula.logic
{
    public class SetSelectorByObjName : ActionBase
    {
        /// <summary>
        /// Every instance of this action shares this one selector name, so a marker added by one
        /// instance can be removed by another.
        /// </summary>
        public readonly static Str str_SetSelectorByObjName = Str.create("SetSelectorByObjName");

        private Str myRoleName;
        private bool isSelect = true;

        public SetSelectorByObjName() : base()
        {
        }

        public override ActionBase createInstance()
        {
            return new SetSelectorByObjName();
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            
            // isSelect defaults to true, so a config that omits it adds markers; false removes
            // them.
            isSelect = json.getBool("isSelect", true);
            myRoleName = json.getStr("roleName");
        }

        public override void process(FeatureBase feature, Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            // Name and role matching are independent. An entity matched by both is handled twice,
            // and the second add returns early inside ObjectSelector.
            if (!string.IsNullOrEmpty(myObjName.String))
            {
                List<Entity> entities = NameComponent.findEntities(myObjName);
                for (int i = 0; i < entities.Count; i++)
                {
                    Entity ent = entities[i];
                    if (isSelect)
                    {
                        ObjectSelector.addObjectSelector(str_SetSelectorByObjName, ent);
                    }
                    else
                    {
                        ObjectSelector.removeObjectSelector(str_SetSelectorByObjName, ent);
                    }
                }
            }

            if (!Str.isNullOrEmpty(myRoleName))
            {
                List<Entity> roleEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myRoleName);
                for (int i = 0; i < roleEntities.Count; i++)
                {
                    Entity roleEntity = roleEntities[i];
                    if (isSelect)
                    {
                        ObjectSelector.addObjectSelector(str_SetSelectorByObjName, roleEntity);
                    }
                    else
                    {
                        ObjectSelector.removeObjectSelector(str_SetSelectorByObjName, roleEntity);
                    }
                }
            }

            // Completion is signalled whether or not any entity matched.
            complete.Invoke();
        }
    }
}
