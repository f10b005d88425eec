// Stand-in for the Unity engine's command buffers: they hold their target and run nothing.
namespace UnityEngine.Rendering
{
	public struct RenderTargetIdentifier
	{
		private readonly Texture myTexture;

		public RenderTargetIdentifier(Texture tex)
		{
			myTexture = tex;
		}
	}

	public class CommandBuffer
	{
		private RenderTargetIdentifier myTarget;

		public void SetRenderTarget(RenderTargetIdentifier rt)
		{
			myTarget = rt;
		}

		public void Release()
		{
		}
	}
}
