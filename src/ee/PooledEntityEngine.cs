/*
 * Entity engine that recycles entities and components instead of creating new ones. Components
 * come from ComponentPools, which keeps one lazily created pool per exact component type and
 * builds instances with Activator.CreateInstance. Entities come from an EntityPool that is handed
 * the same ComponentPools. When an entity is removed, the base engine handles it first and it then
 * goes back to that pool, but only if this engine's EntityPool owns it.
 */
using System;
using System.Collections.Generic;
using ni.algo.cache;
using ni.exceptions;

namespace ni.ee
{
    /**
    * Эта разновидность ядра сущностей реализует пулинг сущностей и компонентов.
    * Создаваемые сущности попадают в пул, и когда мы их удаляем, они остаются в нем,
    * дожидаясь того момента, когда мы запросим их выделение из пула.
    */
    public class PooledEntityEngine : EntityEngine
    {
        private EntityPool myEntityPool;
        private ComponentPools myComponentPools;

        public PooledEntityEngine(int initialEntityPoolSize = 1024, int initialComponentPoolSize = 1024)
        {
            // The component pools are built first because the EntityPool constructor takes them.
            this.myComponentPools = new ComponentPools(initialComponentPoolSize, 1024);
            this.myEntityPool = new EntityPool(initialEntityPoolSize, this.myComponentPools);
        }

        override public TComponent createComponent<TComponent>(Type componentType)
        {
            TComponent component = myComponentPools.alloc<TComponent>(componentType);

            return component;
        }

        override public Entity createEntity()
        {
            return this.myEntityPool.alloc() as Entity;
        }

        override protected void removeEntityInternal(Entity entity)
        {
            base.removeEntityInternal(entity);

            EntityPool.PooledEntity pooledEntity = entity as EntityPool.PooledEntity;
            // Entities that are not PooledEntity, or that belong to another pool, are removed by
            // the base engine but not recycled.
            if (pooledEntity != null && pooledEntity.myOwnerPool == this.myEntityPool)
            {
                this.myEntityPool.dispose(pooledEntity);
            }
        }

        private class ComponentPool : ObjectsPool, ICreator, IDisposer
        {
            private Type myType;

            public ComponentPool(Type type, int initialSize)
            {
                this.myType = type;
                base._init(string.Empty, initialSize, this, null);
            }

            public object create(string allocator)
            {
                // Activator.CreateInstance(Type) needs a public parameterless constructor, so
                // every pooled component type must have one.
                return Activator.CreateInstance(this.myType);
            }

            public object create()
            {
                return Activator.CreateInstance(this.myType);
            }

            public string getAllocatorName()
            {
                return string.Empty;
            }
        }

        public class ComponentPools
        {
            private Dictionary<Type,ComponentPool> myPools;

            private int myInitialSize;

            public ComponentPools(int initialSize, int maxSize)
            {
                this.myInitialSize = initialSize;
                this.myPools = new Dictionary<Type,ComponentPool>();
            }

            public T alloc<T>(Type type)
            {
                ComponentPool pool;
                this.myPools.TryGetValue(type, out pool);
                if (pool == null)
                {
                    pool = new ComponentPool(type, this.myInitialSize);
                    this.myPools.Add(type, pool);
                }
                // The result is cast to T, which throws InvalidCastException if the pooled type
                // does not convert to T.
                return (T)pool.alloc();
            }

            public void dispose(EntityComponent component)
            {
                if (component == null)
                {
                    throw new IllegalArgumentException("component cannot be null.");
                }
                ComponentPool pool;
                // The lookup uses the runtime type, which matches the key used in alloc because
                // CreateInstance builds exactly that type. Components of a type never allocated
                // here are silently ignored.
                this.myPools.TryGetValue(component.GetType(), out pool);
                if (pool == null)
                {
                    return;
                }
                pool.dispose(component);
            }
        }
    }
}
