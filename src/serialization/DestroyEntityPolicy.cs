/*
 * Level-unload policy that unbinds an entity from its game object descriptor, if it has one, then
 * destroys the game object behind its transform. When that transform is already gone, it logs an
 * error naming the object type instead.
 */
using ni.ee;
using ni.ee.components;
using ni.ee.policies;
using UnityEngine;

namespace ni.serialization
{
    public class DestroyEntityPolicy : EntityPolicy
    {
        public DestroyEntityPolicy()
        {
        }

        /// <summary>
        /// Needs a TransformComponent on the entity; only the transform it holds is checked for
        /// null.
        /// </summary>
        public override void apply(Entity entity)
        {
            var goDescrComp = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (goDescrComp != null)
            {
                goDescrComp.myGameObjectDescriptor.unbind(entity);
            }

            var transformComp = entity.getComponent<TransformComponent>(TransformComponent.index);
            if (transformComp.myTransform != null)
            {
                game.based.BaseObject.destroy(transformComp.myTransform.gameObject);
            }
            else
            {
                var comp = entity.getComponent<NameComponent>(NameComponent.index);
                Debug.LogError("Trying to destroy destroyed object: " + comp.GameObjectType);
            }
        }
    }
}
