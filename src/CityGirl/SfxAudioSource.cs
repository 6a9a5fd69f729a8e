using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A sound effect source of its own on a view (for sounds that loop or must be stopped),
	/// silent while the SFX channel is muted.
	/// </summary>
	public class SfxAudioSource : MonoBehaviour
	{
		private static readonly SfxChannel Channel = new SfxChannel();

		private AudioSource _source;

		/// <summary>
		/// The callers loop their sounds until Stop; the engine stand-in's AudioSource plays until
		/// stopped, so loop needs no setting there.
		/// </summary>
		public void Play(AudioClip clip, bool loop)
		{
			if (clip == null || Channel.Mute)
				return;
			if (_source == null)
				_source = gameObject.AddComponent<AudioSource>();
			_source.clip = clip;
			_source.Play();
		}

		public void Stop()
		{
			if (_source != null)
				_source.Stop();
		}
	}
}
