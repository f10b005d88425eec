// Stand-in for the Unity engine's Graphics: nothing is drawn or copied.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}

		public static void ExecuteCommandBuffer(Rendering.CommandBuffer buffer)
		{
		}
	}
}
