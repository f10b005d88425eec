using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// A visible object: layers and everything drawn. Its tint is kept as MaterialSettings and
	/// written to the material of its renderer.
	/// </summary>
	public class DisplayObject : BaseObject
	{
		protected MaterialSettings myCurrentMaterialSettings = new MaterialSettings(new Vector4(0, 0, 0, 0), Color.white);

		/// <summary>
		/// Keeps the settings and writes them to the material, if there is one.
		/// </summary>
		protected virtual void setMaterialSettings(MaterialSettings settings)
		{
			myCurrentMaterialSettings.myColor = settings.myColor;
			myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;

			Material material = getMaterial();
			if (material != null)
			{
				material.SetVector("_CustomColorOffset", settings.myColorOffset);
				material.SetColor("_Color", settings.myColor);
			}
		}

		protected virtual void setMaterial(Material material)
		{
			GetComponent<Renderer>().sharedMaterial = material;
		}

		/// <summary>
		/// The renderer's material; null without a renderer.
		/// </summary>
		protected virtual Material getMaterial()
		{
			Renderer renderer = GetComponent<Renderer>();
			return renderer == null ? null : renderer.sharedMaterial;
		}

		/// <summary>
		/// Changes only the alpha of the current tint.
		/// </summary>
		public virtual void setAlpha(float alpha)
		{
			Color color = myCurrentMaterialSettings.myColor;
			color.a = alpha;
			setMaterialSettings(new MaterialSettings(myCurrentMaterialSettings.myColorOffset, color));
		}
	}
}
