/*
 * Moves entities along their PathFollowerComponent checkpoints by writing new coordinates into
 * TransformDataComponent. Each step heads toward the current checkpoint, turns the optional
 * orientation component to face it, and is capped so it never overshoots the target.
 */
using ni.ee.components;
using ni.time;
using UnityEngine;

namespace ni.ee.systems
{
   public class MovingSystem : IteratingSystem
   {
       public MovingSystem() : base(Group.all(typeof(PathFollowerComponent), typeof(TransformDataComponent), typeof(SpeedComponent), typeof(TimeManagerComponent)).get()) {}

       protected override void processEntity(Entity entity, float deltaTime)
       {
            TimeManagerComponent timeManager = entity.getComponent<TimeManagerComponent>(TimeManagerComponent.index);
	        // Entities flagged for gameplay time move by the gameplay delta instead of the delta
	        // passed in.
	        if (timeManager.gameplayTime)
            {
                deltaTime = TimeManager.deltaTimeForGameplay;
            }

            PathFollowerComponent path = entity.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
           if (path.isFollowing)
           {
                // Following stops once the checkpoint index runs past the list, or when a non-null
                // myAtPlace callback reports arrival.
                if (path.myCurrentCheckpoint >= path.myCheckpoints.Count || path.myAtPlace != null && path.myAtPlace())
               {
                   path.isFollowing = false;
                   return;
               }

               TransformDataComponent transformDataComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);

               Vector2 currentPosition = transformDataComponent.positionAsVector2();
               Vector3 targetPosition = path.myCheckpoints[path.myCurrentCheckpoint];
               // The cast to Vector2 drops z, so distances are measured in the x/y plane only.
               Vector2 v = (Vector2)targetPosition;
               Vector2 dv = new Vector2(v.x - currentPosition.x, v.y - currentPosition.y);

               Orientation8PositionsComponent orientation8PositionsComponent = entity.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
               if (orientation8PositionsComponent != null)
               {
                   orientation8PositionsComponent.setOrientation(dv);
               }

               float SPEPSILON = 0.2f;

               // The speed is scaled by deltaTime * 60, making it a per-frame value at 60 fps. For
               // example, speed 2 with deltaTime 1/60 gives a step of 2 units.
               float velocity = entity.getComponent<SpeedComponent>(SpeedComponent.index).getValue() * deltaTime * 60;
               Vector2 dVelocity = dv.normalized * velocity;
               Vector2 dvx = dv;
               // The step is clamped to the remaining offset. With 1.5 units left and a step of 2,
               // the entity moves only 1.5.
               if (dvx.sqrMagnitude > dVelocity.sqrMagnitude)
               {
                   dvx = dVelocity;
               }

               // Within 0.2 units of the checkpoint, the index moves to the next one, while this
               // frame's move still heads to the old target.
               if (dv.magnitude < SPEPSILON)
               {
                   if (path.myCheckpoints.Count > path.myCurrentCheckpoint)
                   {
                       path.myCurrentCheckpoint++;
                   }
                   else
                   {
                       dvx = dv;
                   }
               }

               float newX = currentPosition.x + dvx.x;
               float newY = currentPosition.y + dvx.y;

               transformDataComponent.x = newX;
               transformDataComponent.y = newY;
               // z is set directly to the checkpoint's z rather than interpolated.
               transformDataComponent.z = targetPosition.z;
			}
		}
	}
}
