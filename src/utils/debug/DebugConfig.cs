/*
 * Keeps debug settings as key/value pairs in one static JsonSerializer backed by a JSON text file
 * at a fixed project path. Every getter and setter goes through getSerializer, which calls load on
 * first use. Setters add the value and, unless autosave is false, rewrite the whole file through
 * save. A missing file loads as an empty object. Content that fails to parse or validate is
 * registered with the error manager and rethrown as IllegalStateException.
 */
using System;
using UnityEngine;
using ni.io.file;
using ni.utils.str;
using ni.utils.json;
using ni.serialization;
using ni.exceptions;
using ni.utils.math;

namespace ni.utils.debug
{
	public class DebugConfig
	{
		static readonly Str filePath = Str.create("Assets/Resources/Common/Config/debugConfig.txt");

		static JsonSerializer mySerializer;

		public DebugConfig()
		{
		}

		public static void load()
		{
			ni.log.i("blue", "core", "Load debug config: " + filePath);

			TextFile debugConfigFile = new TextFile(filePath.String);
			string jsonText;
			if (!debugConfigFile.exists())
			{
				UnityEngine.Debug.Log("File " + filePath + " is not exists");
				// With no file, every getter returns its default until a setter saves a value.
				jsonText = "{}";
			}
			else
			{
				jsonText = debugConfigFile.read().Trim();
			}

			// A repeated load reuses the existing serializer instance rather than creating a new
			// one.
			if (mySerializer == null)
			{
				mySerializer = new JsonSerializer();
			}

			try
			{
				mySerializer.unSerialize(jsonText);
				if (!mySerializer.validate())
				{
					throw new IllegalStateException("Error while unserializing debug config");
				}
			}
			catch (Exception e)
			{
				Core.errorManager.registerException(e);
				// The caught exception is registered first, so its details reach the error manager
				// even though the rethrown one carries only a fixed message.
				throw new IllegalStateException("Error while unserializing debug config");
			}
		}

		public static void save()
		{
			TextFile debugConfigFile = new TextFile(filePath.String);
			debugConfigFile.write(mySerializer.serialize());
		}

		static JsonSerializer getSerializer()
		{
			if (mySerializer == null)
			{
				load();
			}

			return mySerializer;
		}

		public static bool getBool(string key, bool defaultValue = false)
		{
			JSONNode node = getSerializer().getJSONNode(key);
			if (node != null)
			{
				// bool.Parse throws FormatException on text other than true or false, so a
				// malformed value throws instead of falling back to defaultValue.
				return bool.Parse(node.Value.ToLower());
			}

			return defaultValue;
		}

		public static void setBool(string key, bool value, bool autosave = true)
		{
			getSerializer().add(key, value);
			if (autosave)
			{
				save();
			}
		}

		public static string getString(string key, string defaultValue = "")
		{
			JSONNode node = getSerializer().getJSONNode(key);
			if (node != null)
			{
				return node.Value;
			}

			return defaultValue;
		}

		public static void setString(string key, string value, bool autosave = true)
		{
			getSerializer().add(key, value);
			if (autosave)
			{
				save();
			}
		}

		public static int getInt(string key, int defaultValue = 0)
		{
			JSONNode node = getSerializer().getJSONNode(key);
			int result;
			// Unlike getBool, a value that NIMathUtils.TryParse rejects, such as "abc", quietly
			// yields defaultValue.
			if (node == null || !NIMathUtils.TryParse(node.Value, out result))
			{
				return defaultValue;
			}

			return result;
		}

		public static void setInt(string key, int value, bool autosave = true)
		{
			getSerializer().add(key, value);
			if (autosave)
			{
				save();
			}
		}

		public static float getFloat(string key, float defaultValue = 0f)
		{
			JSONNode node = getSerializer().getJSONNode(key);
			float result;
			if (node == null || !NIMathUtils.TryParse(node.Value, out result))
			{
				return defaultValue;
			}

			return result;
		}

		public static void setFloat(string key, float value, bool autosave = true)
		{
			getSerializer().add(key, value);
			if (autosave)
			{
				save();
			}
		}
	}
}
