// Stand-in for the Unity engine's smaller types that src names: ScriptableObject, JsonUtility (through
// System.Text.Json, fields included), AnimationCurve (named in a using alias only) and
// MissingReferenceException.
using System;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions myOptions = new JsonSerializerOptions { IncludeFields = true };
		private static readonly JsonSerializerOptions myPrettyOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, myOptions);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? myPrettyOptions : myOptions);
		}
	}

	public class AnimationCurve
	{
	}

	/// <summary>Thrown by Unity when a destroyed object is used.</summary>
	public class MissingReferenceException : Exception
	{
	}
}
