/*
 * Base for Unity image effects that also runs in edit mode. It lazily builds a material from the
 * shader field and blits each rendered frame through it. Subclasses hook updateOnAwake, which runs
 * in Awake, and updateShader, which runs from onCreated. The material is destroyed with the
 * object.
 */
using ni.game.based;
using UnityEngine;

namespace ni.camera.effects
{
	[ExecuteInEditMode]
	public class BaseCameraEffect : FeatureObject
	{
		public Shader shader;
		protected Material _material;


		protected Material material
		{
			get
			{
				if (!_material)
				{
					_material = new Material(shader);
				}

				return _material;
			}
		}


		protected override void onCreated()
		{
			base.onCreated();
			updateShader();
		}


		protected override void onDestroyEvent()
		{
			base.onDestroyEvent();
			BaseObject.destroy(material, 0f);
		}


		public virtual void updateOnAwake()
		{
			// override this
		}


		public virtual void updateShader()
		{
			// override this
		}


		private void Awake()
		{
			updateOnAwake();
		}


		public virtual void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			Graphics.Blit(src, dst, material);
		}
	}
}
