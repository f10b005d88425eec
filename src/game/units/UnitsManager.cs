using System.Collections.Generic;
using ni.algo.graph;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.spots;
using ni.utils.str;
using UnityEngine;

namespace ni.game.units
{
	/// <summary>
	/// Puts entities at dots and sends characters walking over the spot graph: the character's
	/// path follower gets the spots of the path as checkpoints and the moving system walks it.
	/// </summary>
	public static class UnitsManager
	{
		/// <summary>
		/// Puts entity on the dot dotName of relativeTo (on relativeTo's position when it has no
		/// such dot). Unless ignorePivot is set, the entity is shifted so that its own pivot dot,
		/// not its origin, lands there.
		/// </summary>
		public static void placeEntityAtDot(Entity entity, Str dotName, Entity relativeTo, bool ignorePivot)
		{
			Vector3 position = DotsComponent.getDotAbsolutePositionForEntity(relativeTo, dotName);
			TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			Dot pivot = ignorePivot ? null : DotsComponent.getDotForEntity(entity, Dot.strPivot);
			if (pivot != null)
			{
				Vector3 offset = DotsComponent.getDotAbsolutePositionForEntity(entity, pivot, transformData) - transformData.positionAsVector3();
				position.x -= offset.x;
				position.y -= offset.y;
			}
			transformData.setPosition(position);
		}

		/// <summary>
		/// Walks the character to the target, ending at the target's pivot. Without a path over
		/// the spots it goes straight there.
		/// </summary>
		public static void sendCharacterToFollowTarget(Entity character, Entity target)
		{
			List<Node<SpotNode>> path = WorkerBaseFeature.findPath(character, target, true);
			PathFollowerComponent pathFollower = startPath(character, path);
			if (path == null)
			{
				pathFollower.myCheckpoints.Add(DotsComponent.getDotAbsolutePositionForEntity(target, Dot.strPivot));
			}
		}

		/// <summary>
		/// Walks the character over the spots to its base and then to the base's dot dotName.
		/// </summary>
		public static void sendCharacterToBase(Entity character, Entity baseEntity, Str dotName)
		{
			PathFollowerComponent pathFollower = startPath(character, WorkerBaseFeature.findPath(character, baseEntity, false));
			pathFollower.myCheckpoints.Add(DotsComponent.getDotAbsolutePositionForEntity(baseEntity, dotName));
		}

		/// <summary>
		/// Drops the follower's former route and arrival test and starts it on the path.
		/// </summary>
		private static PathFollowerComponent startPath(Entity character, List<Node<SpotNode>> path)
		{
			PathFollowerComponent pathFollower = character.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
			pathFollower._sys_reset();
			if (path != null)
			{
				for (int i = 0; i < path.Count; i++)
				{
					pathFollower.myCheckpoints.Add(path[i].getValue().myPosition);
				}
			}
			pathFollower.isFollowing = true;
			return pathFollower;
		}
	}
}
