/*
 * Component that holds a worker's current work request, its worker feature, its descriptor, a
 * cancel flag and a job speed coefficient.
 */
using ni.async;
using ni.game.based;
using ni.game.logic.features;
using ni.game.logic.workqueue;

namespace ni.ee.components {
	public class UnitWorkComponent : EntityComponent {
		public static int index = ComponentType.getFor ( typeof ( UnitWorkComponent ) ).getIndex ( );

		public AddEntityToQueueEvent myWorkRequest;
		public WorkerBaseFeature     myWorkerBaseFeature;
		public FloatDelegate         myJobSpeedCoeff = ( ) => 1f;

		public GameObjectDescriptorComponent myGameObjectDescriptorComponent;
		
		public bool myIsCancelled;

		public UnitWorkComponent ( ) {}

		/// <summary>
		/// Clears the request state but keeps any custom myJobSpeedCoeff.
		/// </summary>
		public override void reset ( ) {
			myWorkRequest = null;
			myWorkerBaseFeature = null;
			myIsCancelled = false;
			myGameObjectDescriptorComponent = null;
		}

		/// <summary>
		/// Runs when a pooled entity releases the component; besides reset, it also restores the
		/// coefficient to a constant 1.
		/// </summary>
		public override void _sys_reset ( ) {
			reset ( );
			myJobSpeedCoeff = ( ) => 1f;
		}
	}
}
