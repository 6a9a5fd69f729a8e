using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A scene's background music: it starts with the scene, looping, and PlayMusic brings it back
	/// after another track (e.g. a party's) played over it.
	/// </summary>
	public class PlayBgMusicOnStart : GameView
	{
		public AudioClip music;

		[Inject]
		public BgMusicChannel bgMusicChannel { get; set; }

		protected override void Start()
		{
			base.Start();
			PlayMusic();
		}

		public void PlayMusic()
		{
			bgMusicChannel.Play(music, true);
		}
	}
}
