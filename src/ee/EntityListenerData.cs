/*
 * Internal pairing of an EntityListener with its integer priority.
 */
namespace ni.ee {
	internal class EntityListenerData {
		public int             priority;
		public EntityListener  listener;

        public EntityListenerData ( ) { }
	}
}
