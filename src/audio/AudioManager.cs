using System.Collections.Generic;
using ni.resources;
using ni.time;
using ni.user;
using ni.utils.str;
using UnityEngine;

namespace ni.audio
{
	/// <summary>
	/// Plays sounds from Sounds/&lt;name&gt; on audio sources of one persistent object. It keeps
	/// which sources play what; a sound that does not loop is destroyed after its clip's length.
	/// Background music comes from scripts; every looping sound counts as music for stopMusic.
	/// Pausable sounds belong to gameplay: their sources are disabled while gameplay is paused.
	/// Sounds and music are switched on and off apart (SystemConstants.PlaySound and PlayMusic
	/// unless the player's profile says otherwise); a switched-off source plays muted.
	/// </summary>
	public class AudioManager
	{
		private const string SOUNDS_FOLDER = "Sounds/";
		private const string PLAY_SOUND_KEY = "PlaySound";
		private const string PLAY_MUSIC_KEY = "PlayMusic";

		private GameObject myHolder;

		private List<Sound> mySounds = new List<Sound>();
		private List<AudioSource> myBackgroundMusic = new List<AudioSource>();
		private bool myIsSoundOn = SystemConstants.PlaySound;
		private bool myIsMusicOn = SystemConstants.PlayMusic;

		private class Sound
		{
			public string myName;
			public AudioSource mySource;
			public bool myIsLooped;
			public bool myIsPausable;
		}

		public AudioManager()
		{
			Core.eventRouter.registerListener<GameplayPauseEvent>(onGameplayPause);
			Core.eventRouter.registerListener<ChangePlayerEvent>(onChangePlayer);
		}

		public bool isSoundOn()
		{
			return myIsSoundOn;
		}

		public bool isMusicOn()
		{
			return myIsMusicOn;
		}

		/// <summary>
		/// Kept in the current player's profile.
		/// </summary>
		public void setSoundOn(bool isOn)
		{
			myIsSoundOn = isOn;
			keep(PLAY_SOUND_KEY, isOn);
		}

		public void setMusicOn(bool isOn)
		{
			myIsMusicOn = isOn;
			keep(PLAY_MUSIC_KEY, isOn);
		}

		private void keep(string key, bool isOn)
		{
			Core.userProfile.setBool(key, isOn);
			Core.userProfile.save();
			updateMute();
		}

		/// <summary>
		/// Null when the sound is missing, or when maxInstances sources (if not negative) already
		/// play this name.
		/// </summary>
		public AudioSource playSound(string name, bool loop, int maxInstances = -1, bool isPausable = false)
		{
			mySounds.RemoveAll(sound => sound.mySource == null);

			if (maxInstances >= 0 && mySounds.FindAll(sound => sound.myName == name).Count >= maxInstances)
			{
				return null;
			}

			AudioClip clip = loadClip(name);
			if (clip == null)
			{
				log.w("yellow", "AudioManager", "Sound not found: " + name);
				return null;
			}

			AudioSource source = getHolder().AddComponent<AudioSource>();
			source.clip = clip;
			source.enabled = !(isPausable && TimeManager.isPaused);
			source.mute = !(loop ? myIsMusicOn : myIsSoundOn);
			mySounds.Add(new Sound { myName = name, mySource = source, myIsLooped = loop, myIsPausable = isPausable });
			if (!loop)
			{
				destroySound(source, clip.length);
			}
			return source;
		}

		/// <summary>
		/// A sound that belongs to gameplay, as opposed to the interface.
		/// </summary>
		public AudioSource playSoundPausable(string name, bool loop, int maxInstances)
		{
			return playSound(name, loop, maxInstances, true);
		}

		public void addBackgroundMusic(string name, bool loop)
		{
			AudioClip clip = loadClip(name);
			if (clip == null)
			{
				log.w("yellow", "AudioManager", "Music not found: " + name);
				return;
			}

			AudioSource source = getHolder().AddComponent<AudioSource>();
			source.clip = clip;
			source.mute = !myIsMusicOn;
			myBackgroundMusic.Add(source);
			if (!loop)
			{
				destroySound(source, clip.length);
			}
		}

		public void stopBackgroundMusic()
		{
			foreach (AudioSource source in myBackgroundMusic)
			{
				destroySound(source, 0f);
			}
			myBackgroundMusic.Clear();
		}

		/// <summary>
		/// Stops every looping sound.
		/// </summary>
		public void stopMusic()
		{
			foreach (Sound sound in mySounds)
			{
				if (sound.myIsLooped)
				{
					destroySound(sound.mySource, 0f);
				}
			}
			mySounds.RemoveAll(sound => sound.myIsLooped);
		}

		/// <summary>
		/// Stops a source after delay seconds; the manager forgets it once it is gone.
		/// </summary>
		public static void destroySound(AudioSource source, float delay)
		{
			if (source != null)
			{
				Object.Destroy(source, delay);
			}
		}

		private void onGameplayPause(GameplayPauseEvent evt)
		{
			foreach (Sound sound in mySounds)
			{
				if (sound.myIsPausable && sound.mySource != null)
				{
					sound.mySource.enabled = !evt.myPaused;
				}
			}
		}

		private void onChangePlayer(ChangePlayerEvent evt)
		{
			myIsSoundOn = Core.userProfile.getBool(PLAY_SOUND_KEY, SystemConstants.PlaySound);
			myIsMusicOn = Core.userProfile.getBool(PLAY_MUSIC_KEY, SystemConstants.PlayMusic);
			updateMute();
		}

		private void updateMute()
		{
			foreach (Sound sound in mySounds)
			{
				if (sound.mySource != null)
				{
					sound.mySource.mute = !(sound.myIsLooped ? myIsMusicOn : myIsSoundOn);
				}
			}
			foreach (AudioSource source in myBackgroundMusic)
			{
				if (source != null)
				{
					source.mute = !myIsMusicOn;
				}
			}
		}

		private AudioClip loadClip(string name)
		{
			Resource<AudioClip> resource = Core.resourceManager.getResource<AudioClip>(Str.create(SOUNDS_FOLDER + name));
			return resource == null ? null : resource.resObject;
		}

		/// <summary>
		/// Made on first use, so the manager can be built before any scene exists.
		/// </summary>
		private GameObject getHolder()
		{
			if (myHolder == null)
			{
				myHolder = new GameObject("AudioManager");
				Object.DontDestroyOnLoad(myHolder);
			}
			return myHolder;
		}
	}
}
