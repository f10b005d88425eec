/*
 * Object pool of EntityOperation instances that serves as its own creator, with an initial size of
 * 256; both create overloads ignore the allocator name.
 */
using ni.algo.cache;

namespace ni.ee {
	public class EntityOperationPool : ObjectsPool , ICreator , IDisposer {
		public EntityOperationPool ( ) {
			_init ( string.Empty , 256 , this , null , null );
		}

		#region ICreator

		public object create ( string allocator ) { return new EntityOperation ( ); }
		public object create ( ) { return new EntityOperation ( ); }
		public string getAllocatorName ( ) { return string.Empty; }

		#endregion
	}
}
