/*
 * Pools PooledEntity objects. Each one shares the ComponentPools handed to the pool. When a
 * component leaves such an entity, it is reset with _sys_reset and passed back to those component
 * pools. The EntityDisposer given to the pool first strips every component, so each one goes
 * through that return path, and then resets the entity's own state.
 */
using ni.algo.cache;

namespace ni.ee {
    public class EntityPool : ObjectsPool , ICreator {
        public class PooledEntity : Entity {
            public EntityPool myOwnerPool;

            PooledEntityEngine.ComponentPools myComponentPools;

            public PooledEntity ( EntityPool ownerPool , PooledEntityEngine.ComponentPools componentPools ) {
                myOwnerPool = ownerPool;
                myComponentPools = componentPools;
            }

            override protected void onRemovedComponent ( EntityComponent removeComponent ) {
                removeComponent._sys_reset ( );
                myComponentPools.dispose ( removeComponent );
            }
        }

        public class EntityDisposer : IDisposer {
            public EntityDisposer ( ) { }

            public void dispose ( object obj ) {
                var entity = obj as PooledEntity;

                // Must run before _system_reset, which replaces the component collections; in the
                // reverse order, the components would be dropped without ever reaching the
                // component pools.
                entity.removeAllComponents ( );
                entity._system_reset ( );
            }
        }

        public EntityPool ( int initialSize , PooledEntityEngine.ComponentPools componentPools ) {
            myComponentPools = componentPools;
            _init ( "EntityPool" , initialSize , this , null , new EntityDisposer ( ) );
        }

        public object create ( string allocator ) { return new PooledEntity ( this , myComponentPools ); }
        public object create                 ( ) { return new PooledEntity ( this , myComponentPools ); }
        public string getAllocatorName       ( ) { return string.Empty; }

        /// <summary>
        /// create passes this to every PooledEntity; the constructor assigns it before calling
        /// _init.
        /// </summary>
        PooledEntityEngine.ComponentPools myComponentPools;

    }
}
