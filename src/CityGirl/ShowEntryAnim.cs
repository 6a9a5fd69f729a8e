/*
 * Plays the entry sound and the Animator's "Open" trigger whenever the object is re-enabled.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class ShowEntryAnim : GameView
    {
        [Inject]
        public SfxChannel sfxChannel { get; set; }

        [Inject]
        public GlobalSounds globalSounds { get; set; }

        bool _initialized = false;

        /// <summary>
        /// The first OnEnable only sets the flag, so the animation skips the initial enable and
        /// plays on later ones.
        /// </summary>
        void OnEnable()
        {
            if (_initialized)
            {
                ShowEntryAnimation();
            }
            _initialized = true;
        }

        public void ShowEntryAnimation()
        {
            // Does nothing until the view is registered with its context.
            if (!registeredWithContext)
                return;
            sfxChannel.Play(globalSounds.entryrSound);
            Animator antAnimutor = GetComponent<Animator>();
            if (antAnimutor)
            {
                antAnimutor.SetTrigger("Open");
            }
        }
    }
}
