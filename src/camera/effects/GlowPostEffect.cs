using UnityEngine;
using UnityEngine.Rendering;

namespace ni.camera.effects
{
	/**
	 * Renders highlights according to description and returns resulting image.
	 */
	[ExecuteInEditMode]
	public class GlowPostEffect : BaseCameraEffect
	{
		private RenderTexture m_highlightRT;
		private RenderTargetIdentifier m_rtID;
		private CommandBuffer m_renderBuffer;
		// A material that is used to blit temporary textures to the screen
		private Material m_highlightMaterial;


		public override void updateOnAwake()
		{
			base.updateOnAwake();
			// The highlight material must exist before OnRenderImage, which uses pass 0 and pass 1
			// of it.
			m_highlightMaterial = new Material(Shader.Find("VellaLio/Other/highlightobject"));
			// Assigned before the material property is first read, because that read builds the
			// blur material from this shader once and caches it.
			shader = Shader.Find("VellaLio/Blur/GaussianBlur");

			CreateBuffers();

			Debug.LogError(m_highlightMaterial);
		}


		public override void updateShader()
		{
		}


		public override void OnRenderImage(RenderTexture src, RenderTexture dst)
		{
			// render all of the highlights to a image and give it to the shader
			RenderHighlights();

			// create a temporary texture we can work with in the shader
			RenderTexture tempTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
			// The first pass blurs the highlight image into the temporary texture.
			Graphics.Blit(m_highlightRT, tempTexture, material);// apply blur options
			m_highlightMaterial.SetTexture("_OccludeMap", m_highlightRT);
			// blit our image back onto our buffer
			RenderTexture blurredTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
			Graphics.Blit(tempTexture, blurredTexture, m_highlightMaterial, 0);

			// The second binding points _OccludeMap at the blurred result for the final composite
			// pass.
			m_highlightMaterial.SetTexture("_OccludeMap", blurredTexture);

			// cleanup
			Graphics.Blit(src, dst, m_highlightMaterial, 1);
			// Every GetTemporary needs a matching release, or a texture is left over on each
			// frame.
			RenderTexture.ReleaseTemporary(tempTexture);
			RenderTexture.ReleaseTemporary(blurredTexture);
		}


		private void CreateBuffers()
		{
			// Sized from the screen once at Awake, so a later change in resolution does not resize
			// this texture.
			m_highlightRT = new RenderTexture(Screen.width, Screen.height, 0);
			m_rtID = new RenderTargetIdentifier(m_highlightRT);
			m_renderBuffer = new CommandBuffer();
		}


		protected override void onDestroyEvent()
		{
			base.onDestroyEvent();
			if (m_highlightRT != null)
			{
				m_highlightRT.Release();
				DestroyImmediate(m_highlightRT);
			}
			if (m_renderBuffer != null)
				m_renderBuffer.Release();
		}


		private void RenderHighlights()
		{
			m_renderBuffer.SetRenderTarget(m_rtID);
			RenderTexture.active = m_highlightRT;
			Graphics.ExecuteCommandBuffer(m_renderBuffer);
			RenderTexture.active = null;
		}
	}
}
