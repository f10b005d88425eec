// Stand-in for the Unity engine's LayerMask: Unity's built-in layers and the project's own layers that src
// names (layers 8 and up).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] myLayers =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Offscreen", "Offscreen1", "CompoundButton", "SlideArea"
		};

		/// <summary>The layer's index, -1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(myLayers, layerName);
		}
	}
}
