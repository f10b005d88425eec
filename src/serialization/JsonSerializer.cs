using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using ni.utils.json;
using ni.utils.str;
using UnityEngine;

namespace ni.serialization
{
	/// <summary>
	/// One JSON object, read and written by key. Getters give their default for a missing key and
	/// accept a value written as a number, a bool or a string alike; add overwrites a key in place,
	/// so keys keep their order on save. Nested objects and arrays are views on the same data:
	/// changes made through them show in the whole.
	/// Resource paths such as "Config/sysConfig" are read from Resources "Common/Config/sysConfig".
	/// </summary>
	public class JsonSerializer
	{
		private static readonly JsonDocumentOptions myReadOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		private static readonly JsonSerializerOptions myIndented = new JsonSerializerOptions
		{
			WriteIndented = true,
			IndentCharacter = '\t',
			IndentSize = 1,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		private static readonly JsonSerializerOptions myCompact = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		private static readonly Str myCommon = Str.create("Common");

		private JsonObject myObject;
		private bool myValid = true;

		public JsonSerializer()
		{
			myObject = new JsonObject();
		}

		private JsonSerializer(JsonObject jsonObject)
		{
			myObject = jsonObject;
		}

		////////////////////////////////////////
		// loading
		////////////////////////////////////////

		/// <summary>
		/// Reads a resource ("Common/Config/sysConfig", no extension) or, with isResource false, a
		/// file on disk. A text of UTF-8 or of UTF-16 with a byte-order mark is read alike. Null when
		/// there is no such resource or file.
		/// </summary>
		public static JsonSerializer create(string path, bool isResource)
		{
			string text;
			if (isResource)
			{
				TextAsset textAsset = Resources.Load<TextAsset>(path);
				if (textAsset == null)
				{
					return null;
				}
				text = textAsset.text;
			}
			else
			{
				if (!File.Exists(path))
				{
					return null;
				}
				text = File.ReadAllText(path);
			}
			JsonSerializer serializer = new JsonSerializer();
			serializer.unSerialize(text);
			return serializer;
		}

		/// <summary>
		/// Reads the resource "Common/" + path. A required one that is missing throws
		/// FileNotFoundException; otherwise a missing one gives null.
		/// </summary>
		public static JsonSerializer createFromTextFile(Str path, bool required)
		{
			return createFromTextFile(myCommon, path, required);
		}

		/// <summary>
		/// Reads the resource path from the folder of a locale ("en", or "Common" for all).
		/// </summary>
		public static JsonSerializer createFromTextFile(Str locale, Str path, bool required)
		{
			string resource = locale.String + "/" + path.String;
			JsonSerializer serializer = create(resource, true);
			if (serializer == null && required)
			{
				throw new FileNotFoundException("Cannot find resource " + resource);
			}
			return serializer;
		}

		/// <summary>
		/// Reads the required resource path (as createFromTextFile) into obj and returns obj.
		/// </summary>
		public static T unSerializeAsText<T>(string path, T obj) where T : ISerializable
		{
			obj.unSerialize(createFromTextFile(Str.create(path), true));
			return obj;
		}

		/// <summary>
		/// Replaces the content with the object in text. Text that is not a JSON object leaves the
		/// serializer empty, logs an error and makes validate false.
		/// </summary>
		public void unSerialize(string text)
		{
			try
			{
				myObject = JsonNode.Parse(text.Trim().TrimStart('\uFEFF'), null, myReadOptions).AsObject();
				myValid = true;
			}
			catch (System.Exception e)
			{
				Debug.LogError("Cannot parse JSON: " + e.Message);
				myObject = new JsonObject();
				myValid = false;
			}
		}

		/// <summary>
		/// False when the last text given to unSerialize was not a JSON object.
		/// </summary>
		public bool validate()
		{
			return myValid;
		}

		////////////////////////////////////////
		// saving
		////////////////////////////////////////

		public string serialize()
		{
			return myObject.ToJsonString(myIndented);
		}

		public string serializeWithoutIndent()
		{
			return myObject.ToJsonString(myCompact);
		}

		////////////////////////////////////////
		// getters
		////////////////////////////////////////

		/// <summary>The keys, in their order.</summary>
		public List<string> getKeys()
		{
			List<string> keys = new List<string>(myObject.Count);
			foreach (KeyValuePair<string, JsonNode> entry in myObject)
			{
				keys.Add(entry.Key);
			}
			return keys;
		}

		/// <summary>The value of key, or null when there is none.</summary>
		public JSONNode getJSONNode(string key)
		{
			JsonNode node;
			if (!myObject.TryGetPropertyValue(key, out node))
			{
				return null;
			}
			return new JSONNode(node);
		}

		private string getText(string key)
		{
			JsonNode node;
			myObject.TryGetPropertyValue(key, out node);
			return JSONNode.textOf(node);
		}

		public string getString(string key, string defaultValue = null)
		{
			string text = getText(key);
			return text == null ? defaultValue : text;
		}

		/// <summary>The interned value of key; Str.Empty when there is none.</summary>
		public Str getStr(string key)
		{
			return getStr(key, Str.Empty);
		}

		public Str getStr(string key, Str defaultValue)
		{
			string text = getText(key);
			return text == null ? defaultValue : Str.create(text);
		}

		/// <summary>A fractional value is cut toward zero.</summary>
		public int getInt(string key, int defaultValue = 0)
		{
			int value;
			getInt(key, out value, defaultValue);
			return value;
		}

		/// <summary>
		/// True when key holds a number; value is then that number, else defaultValue.
		/// </summary>
		public bool getInt(string key, out int value, int defaultValue = 0)
		{
			double number;
			bool found = tryGetNumber(key, out number);
			value = found ? (int)number : defaultValue;
			return found;
		}

		public float getFloat(string key, float defaultValue = 0f)
		{
			float value;
			getFloat(key, out value, defaultValue);
			return value;
		}

		/// <summary>
		/// True when key holds a number; value is then that number, else defaultValue.
		/// </summary>
		public bool getFloat(string key, out float value, float defaultValue = 0f)
		{
			double number;
			bool found = tryGetNumber(key, out number);
			value = found ? (float)number : defaultValue;
			return found;
		}

		/// <summary>
		/// The value rounded to two decimals; epsilon is added first, so a half written as
		/// 0.12499999 still rounds up to 0.13.
		/// </summary>
		public float getFloatRounded2(string key, float defaultValue, float epsilon)
		{
			return (float)System.Math.Round(getFloat(key, defaultValue) + epsilon, 2, System.MidpointRounding.AwayFromZero);
		}

		private bool tryGetNumber(string key, out double number)
		{
			string text = getText(key);
			number = 0;
			return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		/// <summary>True or false in any case; anything else gives defaultValue.</summary>
		public bool getBool(string key, bool defaultValue = false)
		{
			bool value;
			string text = getText(key);
			return text != null && bool.TryParse(text, out value) ? value : defaultValue;
		}

		/// <summary>The object at key, or null when key holds none.</summary>
		public JsonSerializer getObject(string key)
		{
			JsonObject jsonObject = myObject[key] as JsonObject;
			return jsonObject == null ? null : new JsonSerializer(jsonObject);
		}

		/// <summary>The array at key, or null when key holds none.</summary>
		public Array getArray(string key)
		{
			JsonArray jsonArray = myObject[key] as JsonArray;
			return jsonArray == null ? null : new Array(jsonArray);
		}

		////////////////////////////////////////
		// setters
		////////////////////////////////////////

		public void add(string key, string value)
		{
			myObject[key] = value;
		}

		public void add(string key, Str value)
		{
			myObject[key] = (string)value;
		}

		public void add(string key, bool value)
		{
			myObject[key] = value;
		}

		public void add(string key, int value)
		{
			myObject[key] = value;
		}

		public void add(string key, float value)
		{
			myObject[key] = value;
		}

		/// <summary>A new empty object at key.</summary>
		public JsonSerializer addObject(string key)
		{
			JsonObject jsonObject = new JsonObject();
			myObject[key] = jsonObject;
			return new JsonSerializer(jsonObject);
		}

		/// <summary>A copy of serializer at key.</summary>
		public void addObject(string key, JsonSerializer serializer)
		{
			myObject[key] = serializer.myObject.DeepClone();
		}

		/// <summary>A new array at key, holding a copy of the items of array if one is given.</summary>
		public Array addArray(string key, Array array = null)
		{
			JsonArray jsonArray = array == null ? new JsonArray() : (JsonArray)array.myArray.DeepClone();
			myObject[key] = jsonArray;
			return new Array(jsonArray);
		}

		/// <summary>
		/// An array of objects, each read and written as a JsonSerializer.
		/// </summary>
		public class Array
		{
			internal readonly JsonArray myArray;

			internal Array(JsonArray jsonArray)
			{
				myArray = jsonArray;
			}

			public int size()
			{
				return myArray.Count;
			}

			/// <summary>The object at index, or null when that item is not an object.</summary>
			public JsonSerializer getItem(int index)
			{
				JsonObject jsonObject = myArray[index] as JsonObject;
				return jsonObject == null ? null : new JsonSerializer(jsonObject);
			}

			/// <summary>A new empty object at the end.</summary>
			public JsonSerializer addItem()
			{
				JsonObject jsonObject = new JsonObject();
				myArray.Add(jsonObject);
				return new JsonSerializer(jsonObject);
			}
		}
	}
}
