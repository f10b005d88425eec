using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// A tint: a colour offset added to the texture colour, and a colour it is multiplied by.
	/// </summary>
	public class MaterialSettings
	{
		public Vector4 myColorOffset;
		public Color myColor;

		public MaterialSettings(Vector4 colorOffset, Color color)
		{
			myColorOffset = colorOffset;
			myColor = color;
		}
	}
}
