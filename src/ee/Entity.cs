/*
 * Holds an entity's components in three structures that are kept in step. myComponents is a slot
 * array indexed by each component type's index, myComponentsSet is a compact list of the attached
 * components, and myComponentBits has one bit per occupied type index. Public add and remove calls
 * go through addInternal and removeInternal, which update all three and then report the change.
 * The report goes to componentOperationHandler when one is set, and otherwise to the matching
 * delegate. Subclasses see every detachment through onRemovedComponent.
 */
using System;
using ni.algo.collection;

namespace ni.ee {
	public class Entity {
		public delegate void OnComponentAdded ( Entity entity, EntityComponent component );
		public delegate void OnComponentRemoved ( Entity entity, EntityComponent component );

		public long FLAGS;

		public bool SCHEDULED_TO_REMOVE;
		public bool IN_REMOVING_PROCESS;

		/// <summary>
		/// Sparse array: slot i holds the component whose ComponentType index is i, or null.
		/// </summary>
		AutoArray< EntityComponent > myComponents;
		/// <summary>
		/// Dense list used for counting and by removeAllComponents; it holds at most one component
		/// per type, because addInternal removes an existing one first.
		/// </summary>
		AutoArray< EntityComponent > myComponentsSet;
		ni.utils.bits.Bits           myComponentBits;
		ni.utils.bits.Bits           myGroupBits;

		public OnComponentAdded   onComponentAdded;
		public OnComponentRemoved onComponentRemoved;

		public ComponentOperationHandler componentOperationHandler;

		public Entity ( ) {
			_system_reset ( );
		}

		/// <summary>
		/// Builds new collections instead of clearing the old ones, and drops both delegates;
		/// componentOperationHandler is left as it was.
		/// </summary>
		public void _system_reset ( ) {
			FLAGS = 0;

			SCHEDULED_TO_REMOVE = false;
			IN_REMOVING_PROCESS = false;

			myComponents = new AutoArray< EntityComponent > ( 8 );
			myComponentsSet = new AutoArray< EntityComponent > ( 8 );
			myComponentBits = new ni.utils.bits.Bits ( );
			myGroupBits = new ni.utils.bits.Bits ( );

			onComponentAdded = null;
			onComponentRemoved = null;
		}

		public int getComponentsCount ( ) {
			return myComponentsSet.size ( );
		}

		/// <summary>
		/// Calls the delegate with a null component, so subscribers have to accept null here.
		/// </summary>
		public void notifyComponentAdded ( ) {
			if ( onComponentAdded != null ) {
				onComponentAdded ( this, null );
			}
		}

		public void notifyComponentRemoved ( ) {
			if ( onComponentRemoved != null ) {
				onComponentRemoved ( this, null );
			}
		}

		/// <summary>
		/// Nothing is reported when addInternal returns false, which happens when this same
		/// instance is already attached. When a handler is set, the delegate is not called.
		/// </summary>
		public Entity addComponent ( EntityComponent component ) {
			if ( addInternal ( component ) ) {
				if ( componentOperationHandler != null ) {
					componentOperationHandler.add ( this );
				} else if ( onComponentAdded != null ) {
					onComponentAdded ( this, component );
				}
			}
			return this;
		}

		public EntityComponent addComponentAndReturn ( EntityComponent component ) {
			addComponent ( component );
			return component;
		}

		public TComponent addComponentAndReturn< TComponent > ( EntityComponent component )  where TComponent : EntityComponent {
			addComponent ( component );
			return ( TComponent ) component;
		}

		/// <summary>
		/// Returns null when the type index lies outside myComponents; otherwise returns the slot's
		/// content, which is null if the type is not attached, and no notification is sent in that
		/// case.
		/// </summary>
		public EntityComponent removeComponent ( Type type ) {
			ComponentType componentType = ComponentType.getFor ( type );
			int           componentId   = componentType.getIndex ( );
			if ( myComponents.isIndexWithinBounds ( componentId ) ) {
				EntityComponent removedComponent = myComponents.get ( componentId );

				if ( removedComponent != null && removeInternal ( componentId ) ) {
					if ( componentOperationHandler != null ) {
						componentOperationHandler.remove ( this );
					} else if ( onComponentRemoved != null ) {
						onComponentRemoved ( this, removedComponent );
					}
				}

				return removedComponent;
			}

			return null;
		}

		public void removeAllComponents ( ) {
			// Walks from the end because each removeComponent call takes an entry out of
			// myComponentsSet.
			for ( int i = myComponentsSet.size ( ) - 1; i >= 0; i-- ) {
				removeComponent ( myComponentsSet[ i ].GetType ( ) );
			}
		}

		/// <summary>
		/// Reads the slot directly, without the capacity check done by the ComponentType overload.
		/// </summary>
		public T getComponent< T > ( int componentIndex ) where T : EntityComponent {
			return ( T ) myComponents[ componentIndex ];
		}

		public  T getComponent< T > ( Type                  type )          where T : EntityComponent { return getComponent< T > ( ComponentType.getFor ( type ) ); }
		private T getComponent< T > ( ComponentType componentType ) where T : EntityComponent {
			int index = componentType.getIndex ( );
			// A type index at or past the array's capacity was never stored, so null is returned.
			if ( index < myComponents.getCapacity ( ) ) {
				return ( T ) myComponents.get ( componentType.getIndex ( ) );
			}
			return null;
		}

		public bool hasComponent ( Type          type )          { return hasComponent ( ComponentType.getFor ( type ) ); }
		public bool hasComponent ( ComponentType componentType ) { return myComponentBits.get ( componentType.getIndex ( ) ); }
		public bool hasComponent ( int           componentTypeIndex ) { return myComponentBits.get ( componentTypeIndex ); }

		public ni.utils.bits.Bits getComponentBits ( ) { return myComponentBits; }
		public ni.utils.bits.Bits getGroupBits ( )     { return myGroupBits; }

		/// <summary>
		/// Returns false and changes nothing if this exact instance already fills its type's slot.
		/// A different instance of the same type replaces the old one. For example, with A
		/// attached, adding B of A's type runs removeInternal for A, which calls the hook but sends
		/// no removed notification. It then appends B, sets its slot and bit, and returns true.
		/// </summary>
		protected bool addInternal ( EntityComponent component ) {
			Type type = component.GetType ( );

			EntityComponent existComponent = getComponent< EntityComponent > ( type );
			if ( component == existComponent ) {
				return false;
			}

			int componentTypeIndex = ComponentType.getIndexFor ( type );

			if ( existComponent != null ) {
				removeInternal ( componentTypeIndex );
			}

			myComponentsSet.add ( component );

			myComponents.set ( componentTypeIndex, component );
			myComponentBits.set ( componentTypeIndex );

			return true;
		}

		virtual protected void onRemovedComponent ( EntityComponent removeComponent ) { }

		/// <summary>
		/// Detaches the component from all three structures before calling onRemovedComponent, so
		/// the hook runs after the entity no longer holds it; returns false for an empty slot.
		/// </summary>
		protected bool removeInternal ( int componentTypeIndex ) {
			EntityComponent removerableComponent = myComponents.get ( componentTypeIndex );
			if ( removerableComponent != null ) {
				myComponentsSet.removeByValue ( removerableComponent );
                myComponents.set ( componentTypeIndex, null );
				myComponentBits.clear ( componentTypeIndex );
				onRemovedComponent ( removerableComponent );
				return true;
			}
			return false;
		}
	}
}
