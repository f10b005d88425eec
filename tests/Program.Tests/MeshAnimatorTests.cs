using ni;
using ni.animation.mesh;
using ni.utils.str;
using Xunit;

namespace Program.Tests
{
	[Collection("Core")]
	public class MeshAnimatorTests
	{
		[Fact]
		public void playsIdleAdvancesFramesWithTimeAndCallsItsStopCallback()
		{
			Core.locale.initialize(Str.create("en"));
			MeshAnimatorImpl animator = (MeshAnimatorImpl)MeshAnimator.createFromResource(Str.create("zombie"));
			animator.setSequence(Str.create("idle0"), false);
			Assert.Equal("idle0", animator.getCurrentSequenceName().String);
			Sequence idle = animator.getSequence(Str.create("idle0"));
			Assert.Equal(4, idle.myFrames.Length);
			float frameTime = 1f / idle.myFPS;

			// Gameplay time drives it (the one-argument form); 1.5 frames move one frame on, and
			// 3 more move past the end and wrap to the first.
			animator.setFrame(0);
			animator.update(0f, frameTime * 1.5f);
			Assert.Equal(idle.myFrames[1].uv[0], animator.getMesh().uv[0]);
			animator.update(0f, frameTime * 3f);
			Assert.Equal(idle.myFrames[0].uv[0], animator.getMesh().uv[0]);

			bool stopped = false;
			animator.stop(() => stopped = true);
			Assert.True(stopped);
			animator.update(0f, frameTime * 2f);
			Assert.Equal(idle.myFrames[0].uv[0], animator.getMesh().uv[0]);
		}
	}
}
