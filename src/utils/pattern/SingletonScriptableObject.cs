/*
 * Lazily creates a single T through ScriptableObject.CreateInstance on the first read of Instance
 * and returns that same object on later reads.
 */
using UnityEngine;

namespace ni.utils.pattern {
	public abstract class SingletonScriptableObject < T > : ScriptableObject where T : ScriptableObject {
		
		#region instance
		
		private static T _instance;
		
		protected SingletonScriptableObject ( ) { }
		
		public static T Instance {
			get {
				if ( _instance == null ) {
					_instance = CreateInstance < T > ( );
				}
				
				return _instance;
			}
		}
		#endregion
	}
}
