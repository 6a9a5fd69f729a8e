using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The channel for short UI and game sounds. One audio source on a scene-independent object
	/// plays them; muting is kept in the player prefs.
	/// </summary>
	public class SfxChannel
	{
		private const string MuteKey = "SfxMute";

		private AudioSource _source;

		public bool Mute
		{
			get { return TabTale.PlayerPrefs.GetValue(MuteKey, false); }
			set { TabTale.PlayerPrefs.SetValue(MuteKey, value ? 1 : 0); }
		}

		/// <summary>
		/// Does nothing for a null clip or while muted.
		/// </summary>
		public void Play(AudioClip clip)
		{
			if (clip == null || Mute)
				return;
			if (_source == null)
			{
				var host = new GameObject("SfxChannel");
				Object.DontDestroyOnLoad(host);
				_source = host.AddComponent<AudioSource>();
			}
			_source.clip = clip;
			_source.Play();
		}
	}

	/// <summary>
	/// The background music channel: one looping track at a time, plus one-off sounds over it.
	/// Muting is kept in the player prefs and stops the music.
	/// </summary>
	public class BgMusicChannel : MonoBehaviour
	{
		private const string MuteKey = "MusicMute";

		private AudioSource _music;
		private AudioSource _sfx;

		public bool Mute
		{
			get { return TabTale.PlayerPrefs.GetValue(MuteKey, false); }
			set
			{
				TabTale.PlayerPrefs.SetValue(MuteKey, value ? 1 : 0);
				if (value)
					Music.Stop();
				else if (Music.clip != null)
					Music.Play();
			}
		}

		private AudioSource Music
		{
			get { return _music != null ? _music : (_music = gameObject.AddComponent<AudioSource>()); }
		}

		/// <summary>
		/// Starts the clip as the music; while muted it is only remembered for later.
		/// </summary>
		public void Play(AudioClip clip, bool loop)
		{
			Music.clip = clip;
			if (!Mute && clip != null)
				Music.Play();
		}

		public void PlaySfx(AudioClip clip)
		{
			if (clip == null || Mute)
				return;
			if (_sfx == null)
				_sfx = gameObject.AddComponent<AudioSource>();
			_sfx.clip = clip;
			_sfx.Play();
		}
	}

	/// <summary>
	/// The shared UI sounds, an asset at Resources "Sounds/GlobalSounds".
	/// </summary>
	public class GlobalSounds : ScriptableObject
	{
		public AudioClip tapSnd;
		public AudioClip lockedSnd;
		public AudioClip purchaseSound;
		public AudioClip purchaseDiamondsSound;
		public AudioClip rewardSound;
		public AudioClip entryrSound;
	}
}
