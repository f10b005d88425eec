/*
 * Spot-graph node that tracks the entities blocking it. A static set holds every blocked node, and
 * an event fires when a removal leaves none blocked. Terminator nodes mark the finish point that
 * findPath appends.
 */
using ni.algo.graph;
using ni.animation.mesh;
using ni.debug;
using ni.ee.components;
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic.workqueue;
using UnityEngine;
using ni.ee;
using System.Collections.Generic;
using ni.algo;

namespace ni.game.spots {
	/// <summary>
	/// Узел графа спотов, который может быть заблокирован.
	/// </summary>
	public class SpotNode {

		private List<Entity> myBlockers = new List<Entity>();
		public float myRadius = 0.24f;

		public Entity myEntity; //  Сущность, к которой привязан спот.
		public Vector3 myPosition;
		public TransformDataComponent myTransformData;
		public int myType = 0;
		private bool myPathTerminator;

		/// <summary>
		/// конструктор
		/// </summary>
		/// <param name="entity">Entity-объект спот</param>
		public SpotNode(Entity entity, bool isPathTerminator = false) {
			// With an entity, position and type are read from its transform and spot component.
			// The terminator built by findPath passes null and sets its position itself.
			myPathTerminator = isPathTerminator;
			myEntity = entity;
			if(myEntity != null) {
				myTransformData = myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
				myPosition = myTransformData.positionAsVector3();
				myType = myEntity.getComponent<SpotComponent>(SpotComponent.index).mySpot.myType;
			}
		}
		public bool isTerminator ( ) {
			return myPathTerminator;
		}
		public bool isBlocked ( ) {
			return myBlockers.Count > 0;
		}
		public void addBlocker(Entity blocker) {
			myBlockers.Add(blocker);
			// A blocker added twice stays twice in the list, while the set holds the node once, so
			// each copy needs its own removal.
			myBlockedSpots.Add(this);
		}
		public void removeBlockers() {
			// Walks backwards because removeBlocker shrinks the list.
			for(int i = myBlockers.Count - 1; i >= 0; i--) {
				Entity blocker = myBlockers[i];
				removeBlocker(blocker);
			}
		}
		public void removeBlocker(Entity blocker) {
			myBlockers.Remove(blocker);
			if(myBlockers.Count == 0) {
				myBlockedSpots.Remove(this);
			}
			// Fires on every removal that leaves the set empty, even one for a blocker the node
			// did not hold.
			if(SpotNode.blockersCount() == 0) {
				Core.eventRouter.fireEvent<ActionEvent>(myAllSpotsUnblocked);
			}
		}
		private static HashSet<SpotNode> myBlockedSpots = new HashSet<SpotNode>();
		private static ActionEvent myAllSpotsUnblocked = new ActionEvent("AllSpotsUnblocked");
		public static int blockersCount ( ) {
			return myBlockedSpots.Count;
		}
		/// <summary>
		/// Empties only the set; each node's blocker list keeps its entries.
		/// </summary>
		public static void clearBlockers ( ) {
			myBlockedSpots.Clear();
		}
	}
}
