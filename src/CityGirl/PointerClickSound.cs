using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Plays its sound on the SFX channel when the object is clicked (while the component is
	/// enabled); views swap the sound, e.g. to the locked sound.
	/// </summary>
	public class PointerClickSound : GameView, IPointerClickHandler
	{
		public AudioClip sound;

		[Inject]
		public SfxChannel sfxChannel { get; set; }

		public void OnPointerClick(PointerEventData eventData)
		{
			if (enabled)
				Play();
		}

		public void Play()
		{
			sfxChannel.Play(sound);
		}
	}
}
