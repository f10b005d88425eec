// Stand-in for the Unity engine's Material and Shader: a material keeps its shader, properties and keywords
// so that they read back as set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Vector4> myVectors = new Dictionary<string, Vector4>();
		private readonly Dictionary<string, float> myFloats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> myTextures = new Dictionary<string, Texture>();
		private readonly HashSet<string> myKeywords = new HashSet<string>();

		public Shader shader { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		/// <summary>A copy of the source's shader, properties and keywords.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			myVectors = new Dictionary<string, Vector4>(source.myVectors);
			myFloats = new Dictionary<string, float>(source.myFloats);
			myTextures = new Dictionary<string, Texture>(source.myTextures);
			myKeywords = new HashSet<string>(source.myKeywords);
		}

		/// <summary>The "_Color" property, white until set.</summary>
		public Color color
		{
			get { return myVectors.TryGetValue("_Color", out Vector4 c) ? (Color)c : Color.white; }
			set { SetColor("_Color", value); }
		}

		/// <summary>The "_MainTex" property.</summary>
		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>Colours and vectors share their properties, as in Unity.</summary>
		public void SetColor(string name, Color value)
		{
			myVectors[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			myVectors[name] = value;
		}

		public Vector4 GetVector(string name)
		{
			return myVectors.TryGetValue(name, out Vector4 v) ? v : default(Vector4);
		}

		public void SetFloat(string name, float value)
		{
			myFloats[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			myTextures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			return myTextures.TryGetValue(name, out Texture t) ? t : null;
		}

		public void EnableKeyword(string keyword)
		{
			myKeywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			myKeywords.Remove(keyword);
		}
	}

	/// <summary>A shader is its name; Find gives the same shader for the same name.</summary>
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> myShaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		public static Shader Find(string name)
		{
			if (!myShaders.TryGetValue(name, out Shader shader))
			{
				shader = new Shader { name = name };
				myShaders[name] = shader;
			}
			return shader;
		}
	}
}
