// Stand-in for the Unity engine's Resources: a TextAsset from Assets/Resources/<path>.txt (.json, .bytes);
// other asset types come back as blank placeholders of their type where a file of that name exists (a
// texture or sprite from an image file only, decoded, an audio clip with the length of its WAV file, a prefab
// as an empty GameObject in no scene), and null where none does, as in Unity. The folders of a path match
// whatever their case, as in Unity's Resources.Load.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] myTextExtensions = { ".txt", ".json", ".bytes" };
		private static readonly string[] myImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string basePath = matchCase(Path.Combine(Application.dataPath, "Resources"), path);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				foreach (string ext in myTextExtensions)
				{
					if (File.Exists(basePath + ext))
					{
						TextAsset asset = new TextAsset(File.ReadAllBytes(basePath + ext));
						asset.name = Path.GetFileName(path);
						return asset;
					}
				}
				if (systemTypeInstance == typeof(TextAsset))
				{
					return null;
				}
			}
			string dir = Path.GetDirectoryName(basePath);
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*") : new string[0];
			Type type = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
			if (type == typeof(Texture2D) || type == typeof(Sprite))
			{
				files = Array.FindAll(files, f => Array.IndexOf(myImageExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0);
			}
			if (files.Length == 0)
			{
				return null;
			}
			if (type == typeof(GameObject))
			{
				GameObject prefab = new GameObject(Path.GetFileName(path));
				prefab.makeAsset();
				return prefab;
			}
			Object placeholder = type == typeof(Material) ? new Material((Shader)null) : (Object)Activator.CreateInstance(type, true);
			placeholder.name = Path.GetFileName(path);
			if (placeholder is Texture2D texture)
			{
				texture.load(files[0]);
			}
			else if (placeholder is Sprite sprite)
			{
				sprite.myTexture = new Texture2D();
				sprite.myTexture.load(files[0]);
			}
			else if (placeholder is AudioClip clip)
			{
				clip.readLength(files[0]);
			}
			return placeholder;
		}

		/// <summary>
		/// root joined with path, each folder of path taken as it is on disk when only its case differs.
		/// </summary>
		private static string matchCase(string root, string path)
		{
			string result = root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				string next = Path.Combine(result, parts[i]);
				if (i < parts.Length - 1 && !Directory.Exists(next) && Directory.Exists(result))
				{
					foreach (string d in Directory.GetDirectories(result))
					{
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
						{
							next = d;
							break;
						}
					}
				}
				result = next;
			}
			return result;
		}

		public static Object GetBuiltinResource(Type type, string path)
		{
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = path;
			return asset;
		}
	}
}
