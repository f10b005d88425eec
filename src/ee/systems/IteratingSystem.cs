using ni.algo.collection;

namespace ni.ee.systems
{
    /**
     * A simple EntitySystem that iterates over each entity and call <code>processEntity()</code> on each tick.
     * Extend this class to implement specific systems.
     *
     * @see EntitySystem
     */
    public abstract class IteratingSystem : EntitySystem
    {
        /**
         * The group of entities to process. Kept as a field for
         * quick returns on {@link #addedToEngine} and {@link #removedFromEngine}.
         */
        protected AutoArray<Entity> myEntities;

        //Группа для отбора.
        private Group myGroup;

        /**
         * Instantiates a system that will iterate over the entities described by the Group.
         * @param group The group of entities iterated over in this System
         */
        public IteratingSystem(Group group, int executeOrder = 0) : base(executeOrder)
        {
            // The group is kept so that addedToEngine can fetch the matching entities from
            // whichever engine the system joins.
            this.myGroup = group;
        }

        /**
         * Adds the matching entities to the <code>myEntities</code> field.
         */
        public override void addedToEngine(EntityEngine engine)
        {
            // update reads this list, so the system has to be in an engine before it is updated;
            // until then the field is null.
            this.myEntities = engine.getEntitiesFor(this.myGroup);
        }

        /**
         * Removes the matching entities from the <code>myEntities</code> field.
         */
        public override void removedFromEngine(EntityEngine engine)
        {
            // While detached, update would dereference null, so a removed system must not be
            // updated.
            this.myEntities = null;
        }

        /**
         * Calls {@link #processEntity(Entity)} for each matched entity
         * @param deltaTime Time in seconds since the last frame
         */
        override public void update(float deltaTime)
        {
            // Only the first size() slots of the data array are processed. The count is read once,
            // before the loop.
            int len = this.myEntities.size();
            Entity[] array = this.myEntities.getData();

            for (int i = 0; i < len; i++)
            {
                this.processEntity(array[i], deltaTime);
            }
        }

        /**
         * This method is called on every entity on every tick of this system. Inheriting
         * systems generally implement their processing code here.
         * @param entity The entity to be processed.
         * @param deltaTime Time in seconds since the last frame
         */
        abstract protected void processEntity(Entity entity, float deltaTime);

        /// <summary>
        /// Returns null while the system is not in an engine.
        /// </summary>
        public AutoArray<Entity> getEntities()
        {
            return this.myEntities;
        }

        public Group getGroup()
        {
            return this.myGroup;
        }
    }
}
