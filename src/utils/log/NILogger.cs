using System.Collections.Generic;
using UnityEngine;

namespace ni.utils.log
{
	/// <summary>
	/// Writes log messages to Unity's console as "[channel] message", dropping those of the
	/// channels that the logger config suppresses. Arguments, when given, fill the message's
	/// {0}-style placeholders.
	/// </summary>
	public static class NILogger
	{
		private static readonly HashSet<string> mySuppressedChannels = new HashSet<string>();

		public static void setConfig(LoggerParameters parameters)
		{
			lock (mySuppressedChannels)
			{
				mySuppressedChannels.Clear();
				foreach (LoggerChannel channel in parameters.mySuppressedChannels)
				{
					mySuppressedChannels.Add(channel.channel);
				}
			}
		}

		public static void log(string channel, Object context, LogSeverity severity, object message, params object[] par)
		{
			lock (mySuppressedChannels)
			{
				if (mySuppressedChannels.Contains(channel))
				{
					return;
				}
			}
			string text = message == null ? "null" : message.ToString();
			if (par != null && par.Length > 0)
			{
				text = string.Format(text, par);
			}
			if (!string.IsNullOrEmpty(channel))
			{
				text = "[" + channel + "] " + text;
			}
			switch (severity)
			{
				case LogSeverity.Warning:
					Debug.LogWarning(text, context);
					break;
				case LogSeverity.Error:
					Debug.LogError(text, context);
					break;
				default:
					Debug.Log(text, context);
					break;
			}
		}

		/// <summary>
		/// The console shows the rich-text form; plainMessage is the same text without markup.
		/// </summary>
		public static void log(string channel, Object context, LogSeverity severity, string richMessage, string plainMessage, params object[] par)
		{
			log(channel, context, severity, richMessage, par);
		}
	}
}
