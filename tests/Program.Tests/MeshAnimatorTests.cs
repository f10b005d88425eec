using ni;
using ni.animation.mesh;
using ni.serialization;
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

		[Fact]
		public void animatorWithCameraVariantAndPartsLoadsStopsAfterItsIntroAndOutroAndTiles()
		{
			Game.run();
			string frames = "\"fps\": 10, \"frames\": [{\"w\": 1, \"h\": 1, \"cu\": 1, \"cv\": 1}, {\"w\": 1, \"h\": 1, \"cu\": 1, \"cv\": 1}]}";
			JsonSerializer json = new JsonSerializer();
			// A camera variant right after its plain sequence, intro and outro parts, and a part
			// whose sequence has no frames of its own.
			json.unSerialize("{\"format\": \"meshAnimator\", \"name\": \"door\", \"atlas\": \"Animation/objects/objects\", \"sequences\": [{\"name\": \"idle0\", " + frames +
				", {\"name\": \"idle0/3\", " + frames + ", {\"name\": \"idle0In\", " + frames + ", {\"name\": \"idle0Out\", " + frames + ", {\"name\": \"run0Left\", " + frames + "]}");
			MeshAnimatorImpl animator = (MeshAnimatorImpl)MeshAnimator.createFromJson(json, false);
			Assert.Equal("door", animator.getName().String);
			animator.setSequence(Str.create("idle0"), false);
			// Asked during the intro, the stop runs once the intro is over and plays the outro.
			animator.stop();
			for (int i = 0; i < 20; i++)
			{
				animator.update(0.05f, 0.05f);
			}

			bool stopped = false;
			animator.stop(() => stopped = true);
			Assert.True(stopped);
			animator.tiling(150, 180);
			animator.resetTiling();
		}

		[Fact]
		public void splinePieceHeldAtOneAlphaAndScaleShowsThem()
		{
			Game.run();
			JsonSerializer json = new JsonSerializer();
			json.unSerialize("{\"format\": \"splineAnimator\", \"name\": \"bird\", \"atlas\": \"Animation/objects/objects\", \"t\": 1, \"images\": [{\"w\": 1, \"h\": 1, \"cu\": 1, \"cv\": 1, "
				+ "\"points\": [{\"t\": 0, \"x\": 0, \"a\": 0.5, \"sX\": 2}, {\"t\": 1, \"x\": 1, \"a\": 0.5, \"sX\": 2}]}]}");
			SplineAnimator animator = (SplineAnimator)MeshAnimator.createFromJson(json, false);
			animator.setHSLA(new UnityEngine.Vector4(0, 0, 0, 0.8f));
			animator.update(0.25f, 0.25f);

			// The key alpha times the animator's: 0.5 * 0.8.
			Assert.Equal(0.4f, animator.getHSLA().w, 3);
			Assert.Equal(2f, animator.getBaseObject().transform.GetChild(0).localScale.x, 3);
		}
	}
}
