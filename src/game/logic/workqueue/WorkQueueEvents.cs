/*
 * Defines work-queue events: two carry a queue action and an entity plus a per-class creation
 * index, and compare as equal when they refer to the same entity and otherwise by creation order;
 * the third carries a single added flag.
 */
using ni.events;
using ni.ee;
using ni.ee.actions;
using System.Collections.Generic; 
using System;
using ni.serialization;
using ni.utils.math;
using ni.ui;
using ni.game.logic.actions;
using ni.game.logic.features;


namespace ni.game.logic.workqueue {
    // ========================= AddEntityToQueueEvent ===========================

    public class AddEntityToQueueEvent : AbstractEvent, IComparable
    {
        /// <summary>
        /// Static counter shared by all instances of this class; each constructor takes the next
        /// value, so indexes follow construction order from 0.
        /// </summary>
        private static int __system_indexer = 0;
        public int __system_index;
        public QueueForWorkAction myQueueForWorkAction;
        public Entity myEntity;
        public List<Entity> myWorkers = new List<Entity>();
        public QueueForWorkFeature myQueueForWorkFeature;

        public AddEntityToQueueEvent(QueueForWorkFeature feature, QueueForWorkAction queueForWorkAction, Entity entity)
        {
            __system_index = __system_indexer++;
            myQueueForWorkAction = queueForWorkAction;
            myQueueForWorkFeature = feature;
            myEntity = entity;
        }

        public int CompareTo(object obj)
        {
            // The cast makes comparison against any other type throw InvalidCastException.
            AddEntityToQueueEvent e = (AddEntityToQueueEvent)obj;
            // Events for the same entity compare as 0 whatever their age; otherwise indexes 3 and
            // 5 give 3 - 5 = -2, so the earlier event sorts first.
            if (myEntity == e.myEntity)
            {
                return 0;
            }
            return __system_index - e.__system_index;
        }
    }


    // ========================= CancelWorkOnItemEvent ===========================

    public class CancelWorkOnItemEvent : AbstractEvent, IComparable
    {
        private static int __system_indexer = 0;
        public int __system_index;
        public QueueForWorkAction myQueueForWorkAction;
        public Entity myWorker;
        public Entity myEntity;

        public CancelWorkOnItemEvent(QueueForWorkAction queueForWorkAction, Entity entity)
        {
            // myWorker is left null by this constructor.
            __system_index = __system_indexer++;
            myQueueForWorkAction = queueForWorkAction;
            myEntity = entity;
        }
        
        public int CompareTo(object obj)
        {
            CancelWorkOnItemEvent e = (CancelWorkOnItemEvent)obj;
            if(myEntity == e.myEntity)
            {
                return 0;
            }
            return __system_index - e.__system_index;
        }
    }


    
    public class CheckMarkEvent : AbstractEvent
    {
        public bool isAdded;

        public CheckMarkEvent(bool isAdded)
        {
            this.isAdded = isAdded;
        }
    }
}
