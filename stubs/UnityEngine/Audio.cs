// Stand-in for the Unity engine's audio: a source holds its clip and plays nothing; a clip is a placeholder
// that keeps the length of the WAV file it was loaded from.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
	}

	public class AudioClip : Object
	{
		private float myLength;

		/// <summary>In seconds.</summary>
		public float length
		{
			get { return myLength; }
		}

		/// <summary>The length of a WAV file: its data bytes over the bytes a second of sound takes (sample
		/// rate times channels times bytes a sample, from its "fmt " chunk). 0 for a file that is no WAV.</summary>
		internal void readLength(string file)
		{
			byte[] wav = File.ReadAllBytes(file);
			if (wav.Length < 12 || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
			{
				return;
			}
			float bytesPerSecond = 0f;
			for (int at = 12; at + 8 <= wav.Length; at += 8 + (BitConverter.ToInt32(wav, at + 4) + 1) / 2 * 2)
			{
				string chunk = Encoding.ASCII.GetString(wav, at, 4);
				if (chunk == "fmt ")
				{
					bytesPerSecond = BitConverter.ToInt32(wav, at + 12) * BitConverter.ToInt16(wav, at + 10) * (BitConverter.ToInt16(wav, at + 22) / 8);
				}
				else if (chunk == "data" && bytesPerSecond > 0f)
				{
					myLength = BitConverter.ToInt32(wav, at + 4) / bytesPerSecond;
				}
			}
		}
	}
}
