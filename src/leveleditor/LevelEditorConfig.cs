/*
 * Keeps level editor settings as JSON in a text file, held in one static serializer. The
 * serializer is loaded lazily: every getter and setter goes through getSerializer, which calls
 * load on first use. If the file is missing, loading starts from an empty object. Getters return
 * the supplied default when a key is absent, and the int and float getters also do so when the
 * value does not parse. Setters write the whole file after each change unless autosave is false,
 * in which case the caller must call save afterwards.
 */
using ni.exceptions;
using ni.io.file;
using ni.utils.json;
using ni.serialization;
using ni.utils.str;
using ni.utils.math;
using UnityEngine;

namespace ni.leveleditor
{
    public class LevelEditorConfig
    {
        private static JsonSerializer mySerializer;

        private static readonly ni.utils.str.Str filePath = ni.utils.str.Str.create("Assets/Resources/Common/Config/levelEditorConfig.txt");

        public static void load()
        {
            log.i("blue", "core", "Load level editor config: " + filePath, new object[0]);
            TextFile data = new TextFile(filePath.String);
            string fileData = string.Empty;
            // A missing file is treated as an empty JSON object, so every later getter returns its
            // default.
            if (data.exists())
            {
                fileData = data.read().Trim();
            }
            else
            {
                Debug.Log("File " + filePath + " is not exists");
                fileData = "{}";
            }
            // The serializer is created only once; later loads reuse the same instance.
            if (mySerializer == null)
            {
                mySerializer = new JsonSerializer();
            }
            // Both parse failures and the validation failure thrown inside the try end in the
            // catch, which reports the exception to the error manager and rethrows
            // IllegalStateException. Because getters load lazily, any getter can surface this
            // exception.
            try
            {
                mySerializer.unSerialize(fileData);
                if (!mySerializer.validate())
                {
                    throw new IllegalStateException("Error while unserializing level editor config");
                }
                return;
            }
            catch (System.Exception e)
            {
                Core.errorManager.registerException(e);
                throw new IllegalStateException("Error while unserializing level editor config");
            }
        }

        /// <summary>
        /// Uses the field directly rather than getSerializer, so the config must have been loaded
        /// or read before save is called.
        /// </summary>
        public static void save()
        {
            TextFile data = new TextFile(filePath.String);
            data.write(mySerializer.serialize());
        }

        private static JsonSerializer getSerializer()
        {
            if (mySerializer == null)
            {
                load();
            }
            return mySerializer;
        }

        public static bool getBool(string key, bool defaultValue = false)
        {
            JSONNode jSONNode = getSerializer().getJSONNode(key);
            if (jSONNode != null)
            {
                // Stored text other than true or false makes bool.Parse throw rather than falling
                // back to the default.
                return bool.Parse(jSONNode.Value.ToLower());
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
            JSONNode jSONNode = getSerializer().getJSONNode(key);
            if (jSONNode != null)
            {
                return jSONNode.Value;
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
            JSONNode jSONNode = getSerializer().getJSONNode(key);
            // A present but unparsable value, such as abc, also yields the default.
            if (jSONNode == null || !NIMathUtils.TryParse(jSONNode.Value, out int result))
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
            JSONNode jSONNode = getSerializer().getJSONNode(key);
            if (jSONNode == null || !NIMathUtils.TryParse(jSONNode.Value, out float result))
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
