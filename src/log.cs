/*
 * A static logging front end that forwards to NILogger with a severity, an optional channel (empty
 * when none is given) and an optional Unity Object context. Its static constructor loads the
 * logger config from a Resources JSON asset before the first call, turning a missing file or
 * directory into a warning. LoggerParameters and LoggerChannel are that config: a "suppress" array
 * of channel objects handed to NILogger.setConfig.
 */
using ni.io.file;
using ni.serialization;
using ni.utils.log;
using System.IO;
using UnityEngine;

namespace ni
{
	public static class log
	{
		/// <summary>
		/// Runs once before the first use of log; an exception from loadConfig other than the two
		/// caught ones escapes as a TypeInitializationException. Calling log.w from here on the
		/// same thread is allowed by the runtime.
		/// </summary>
		static log()
		{
			try
			{
				loadConfig();
			}
			catch (DirectoryNotFoundException)
			{
				log.w("red", "core", "Directory for configs not found: " + STDPath.LoggerConfigPath);
			}
			catch (FileNotFoundException)
			{
				log.w("red", "core", "Logger config file not found: " + STDPath.LoggerConfigPath);
			}
		}

		[StackTraceIgnore]
		public static void info(Object context, string message, params object[] par)
		{
			NILogger.log(string.Empty, context, LogSeverity.Message, message, par);
		}

		[StackTraceIgnore]
		public static void info(string message, params object[] par)
		{
			NILogger.log(string.Empty, null, LogSeverity.Message, message, par);
		}

		[StackTraceIgnore]
		public static void info(Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Message, message, par);
		}

		/// <summary>
		/// With two string arguments this channel overload is chosen over info(string message,
		/// params object[] par), so a format string with a single string argument lands in the
		/// channel slot; the same holds for warn and error.
		/// </summary>
		[StackTraceIgnore]
		public static void info(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Message, message, par);
		}
		
		[StackTraceIgnore]
		public static void warn(Object context, object message, params object[] par)
		{
			NILogger.log(string.Empty, context, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(object message, params object[] par)
		{
			NILogger.log(string.Empty, null, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Warning, message, par);
		}
		
		[StackTraceIgnore]
		public static void error(Object context, object message, params object[] par)
		{
			NILogger.log(string.Empty, context, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(object message, params object[] par)
		{
			NILogger.log(string.Empty, null, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Error, message, par);
		}

		/// <summary>
		/// i, w and e wrap the message in a color tag using the color text as given, and pass the
		/// plain message after the colored one, followed by par.
		/// </summary>
		[StackTraceIgnore]
		public static void i(string color, string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Message, "<color=" + color + ">" + message + "</color>", message, par);
		}

		[StackTraceIgnore]
		public static void w(string color, string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Warning, "<color=" + color + ">" + message + "</color>", message, par);
		}
		
		[StackTraceIgnore]
		public static void e(string color, string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Error, "<color=" + color + ">" + message + "</color>", message, par);
		}
		
		/// <summary>
		/// The unity* methods call Unity's Debug directly instead of NILogger.
		/// </summary>
		[LogUnityOnly]
		public static void unityLog(object message)
		{
			UnityEngine.Debug.Log(message);
		}
		[LogUnityOnly]
		public static void unityLogWarning(object message)
		{
			Debug.LogWarning(message);
		}
		[LogUnityOnly]
		public static void unityLogError(object message)
		{
			Debug.LogError(message);
		}
		
		public static void loadConfig()
		{
			// Loads from Resources, so a missing asset gives a null textAsset here, which is
			// reported as a file not found.
			TextAsset textAsset = Resources.Load<TextAsset>("Common/Config/loggerConfig");
			if (textAsset == null)
				throw new FileNotFoundException("Logger config asset not found", STDPath.LoggerConfigPath);
			// The text is parsed into the serializer first, then LoggerParameters reads its
			// "suppress" array from it.
			JsonSerializer jsonSerializer = new JsonSerializer();
			jsonSerializer.unSerialize(textAsset.text);

			LoggerParameters parameters = new LoggerParameters();
			parameters.unSerialize(jsonSerializer);
			NILogger.setConfig(parameters);
		}
	}

	//----------------DATA------------------
	public class LoggerChannel : ISerializable
	{
		public string channel;

		public LoggerChannel(string channel)
		{
			this.channel = channel;
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("channel", channel);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			// A missing "channel" key reads as an empty string.
			channel = serializer.getString("channel", string.Empty);
		}
	}

	public class LoggerParameters : ISerializable
	{
		/// <summary>
		/// unSerialize appends to this list without clearing it, so reading twice into the same
		/// object keeps the earlier entries.
		/// </summary>
		public System.Collections.Generic.List<LoggerChannel> mySuppressedChannels = new System.Collections.Generic.List<LoggerChannel>();
		public LoggerParameters()
		{

		}

		public void serialize(JsonSerializer serializer)
		{
			JsonSerializer.Array array = serializer.addArray("suppress");
			foreach (LoggerChannel loggerWindowParameters in mySuppressedChannels)
			{
				loggerWindowParameters.serialize(array.addItem());
			}
		}

		public void unSerialize(JsonSerializer serializer)
		{
			// Each item's "channel" string becomes one LoggerChannel, in array order.
			JsonSerializer.Array array = serializer.getArray("suppress");
			for (int i = 0; i < array.size(); i++)
			{
				JsonSerializer serializerItem = array.getItem(i);
				mySuppressedChannels.Add(new LoggerChannel(serializerItem.getString("channel", string.Empty)));
			}
		}
	}
}
