// Stand-in for the Unity engine's audio: a source holds its clip and plays nothing; a clip is a blank
// placeholder of no length.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
	}

	public class AudioClip : Object
	{
		/// <summary>In seconds.</summary>
		public float length
		{
			get { return 0f; }
		}
	}
}
