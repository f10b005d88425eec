/*
 * Extension method that undoes a tutorial darkening on an entity. It acts only when the blackboard
 * stores the object's original colour under the tutorial key. It then takes the darken handler
 * from the base object, if one is registered, runs it and unregisters it as a destroy handler.
 * Finally it restores the saved HSLA colour and deletes the key.
 */
using UnityEngine;
using ni.ee.components;
using ni.game.tutorial;

namespace ni.ee {
	public static class EntityUtils {
		public static void removeDarken ( this Entity entity ) {
			var meshAnimatorComponent = entity.getComponent< MeshAnimatorComponent > ( MeshAnimatorComponent.index );
			var blackboardComponent = entity.getComponent< BlackboardComponent > ( BlackboardComponent.index );

			if ( blackboardComponent != null && blackboardComponent.myBlackboard.Contains ( TutorialManager.str_tutorial_originObjectColor ) ) {
				if ( meshAnimatorComponent.meshAnimator.getBaseObject ( ) != null ) {
					var hookHandler = meshAnimatorComponent.meshAnimator.getBaseObject ( ).getHandlerAndRemove ( TutorialManager.str_tutorialDarken );
					
					if ( hookHandler != null ) {
						// The handler runs once here and is then removed with
						// removeDestroyHandler.
						hookHandler ( );
						meshAnimatorComponent.meshAnimator.getBaseObject ( ).removeDestroyHandler ( hookHandler );
					}
				}
				
				// The stored value is unboxed as a Vector4, so anything else stored under this key
				// throws InvalidCastException.
				var colorHsla = ( Vector4 ) blackboardComponent.myBlackboard[ TutorialManager.str_tutorial_originObjectColor ];
				meshAnimatorComponent.meshAnimator.setHSLA ( colorHsla );
				blackboardComponent.myBlackboard.Remove ( TutorialManager.str_tutorial_originObjectColor );
			}
		}
	}
}
