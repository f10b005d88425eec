/*
 * Plays occasional idle animations on an entity. Each configured animation is rescheduled at a
 * random delay between its randMin and randMax. When one fires while the animator shows the base
 * sequence, it plays once and then returns to the base. Pending jobs are stored on the entity's
 * blackboard under per-index keys, so unbind can cancel them before the base unbind runs.
 */
using ni.algo.collection;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.str;
using ni.@async;

namespace ni.game.logic.features
{
	// "idleAnimation" { "base" = "idle0" ; "animations" = [{
	// 	name = "blink0"
	// 	randMin = 10
	// 	randMax = 20
	// }] }

	public class IdleAnimationFeature : FeatureBase
	{
		/// <summary>
		/// One configured idle animation. animId serves as both the blackboard key and the job name
		/// and is built from the entry's position, so the second entry gets "idleAnim.1".
		/// </summary>
		public class Animation
		{
			public Str name = null;
			public Str animId = null;
			public int rMin = 0;
			public int rMax = 0;
		}

		private AutoArray<Animation> myAnimations = new AutoArray<Animation>(8);
		private Str myBaseAnimation = null;

		public IdleAnimationFeature()
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);

			myBaseAnimation = json.getStr("base");
			JsonSerializer.Array animations = json.getArray("animations");
			if (animations != null) {
				for (int i = 0; i < animations.size(); ++i) {
					JsonSerializer animation = animations.getItem(i);

					var idleAnimation = new Animation();
					idleAnimation.animId = Str.create("idleAnim." + i);
					idleAnimation.name = animation.getStr("name");
					idleAnimation.rMin = animation.getInt("randMin", 0);
					idleAnimation.rMax = animation.getInt("randMax", 0);
					myAnimations.add(idleAnimation);
				}
			}
		}

		/// <summary>
		/// Self-rescheduling: the job calls queue again after each run. Each call cancels the job
		/// previously stored under animId and stores the new one, so the blackboard entry points at
		/// the latest job.
		/// </summary>
		private void queue(Entity entity, MeshAnimatorComponent mac, Animation animation, BlackboardComponent bbc)
		{
			FunctionJob job = Core.gameplayProcessor.randomQueueJob(animation.rMin, animation.rMax, () => {
				// Skipped when another sequence is playing, so an idle animation does not replace
				// a non-base sequence. The rescheduling below still happens.
				if (mac.meshAnimator.getCurrentSequenceName() == myBaseAnimation) {
					mac.meshAnimator.setSequence(animation.name, false);
					mac.meshAnimator.setEndAnimationHook(() => {
						mac.meshAnimator.setSequence(myBaseAnimation, false);
					});
				}
				queue(entity, mac, animation, bbc);
			}, animation.animId.String);

			FunctionJob old = bbc.myBlackboard[animation.animId] as FunctionJob;
			if (old != null) {
				Core.gameplayProcessor.cancelJob(old);
			}
			bbc.myBlackboard[animation.animId] = job;
		}

		public override void bind(Entity entity)
		{
			base.bind(entity);

			var mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			var bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			for (int i = 0; i < myAnimations.size(); ++i) {
				Animation animation = myAnimations[i];
				queue(entity, mac, animation, bbc);
			}
		}

		/// <summary>
		/// Cancels each pending job and clears its key, then lets the base undo its own hooks.
		/// </summary>
		public override void unbind(Entity entity)
		{
			var blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			for (int i = 0; i < myAnimations.size(); ++i) {
				Animation animation = myAnimations[i];
				FunctionJob job = blackboardComponent.myBlackboard[animation.animId] as FunctionJob;
				if (job != null) {
					Core.gameplayProcessor.cancelJob(job);
					blackboardComponent.myBlackboard.Remove(animation.animId);
				}
			}

			base.unbind(entity);
		}
	}
}
