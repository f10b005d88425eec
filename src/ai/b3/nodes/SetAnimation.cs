/*
 * Leaf that switches the entity's mesh animator to the named sequence, or to the animator's
 * default sequence when the name is null, and reports Success on the same call.
 */
using ni.ee;
using ni.ee.components;

using ni.utils.str;

namespace ni.ai.b3.nodes {
	public class SetAnimation:Node {

		private Str myAnimation;

		public SetAnimation(Str animation):base("SetAnimation") {
			myAnimation = animation;
		}

		override public NodeResult doJob(Entity entity, Blackboard blackboard, NodeResult childResult = NodeResult.Running) {

			MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (myAnimation != null) {
				mac.meshAnimator.setSequence(myAnimation, false);
			} else {
				mac.meshAnimator.setSequence(mac.meshAnimator.getDefaultSequence(), false);
			}

			return NodeResult.Success;
		}
	}
}
