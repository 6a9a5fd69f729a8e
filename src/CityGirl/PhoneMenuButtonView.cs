using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// A button of the phone's main menu: a click opens its screen (screenIndex, of the phone's
    /// PhoneScreensManager); a locked button only plays its locked sound.
    /// </summary>
    public class PhoneMenuButtonView : GameView
    {
        /// <summary>
        /// Screens of the phone (indices into PhoneScreensManager.screens) that buttons open.
        /// </summary>
        protected static class ScreenId
        {
            // PhoneModalView.Screens.UpcomingParties and PartyWizard.
            public const int PartyPlanner = 5;
            public const int MyEvent = 3;
        }

        public PhoneScreensManager screenManager;
        public int screenIndex;
        public bool isLocked;

        /// <summary>
        /// Shown while the button is locked.
        /// </summary>
        public GameObject lockObject;
        public AudioClip lockedSound;

        protected override void Start()
        {
            base.Start();
            if (screenManager == null)
            {
                screenManager = GetComponentInParent<PhoneScreensManager>();
            }
            ToggleLock(isLocked);
        }

        public void ToggleLock(bool locked)
        {
            isLocked = locked;
            if (lockObject != null)
            {
                lockObject.SetActive(locked);
            }
        }

        protected void PlayLockedSound()
        {
            var source = GetComponent<AudioSource>();
            if (source != null && lockedSound != null)
            {
                source.clip = lockedSound;
                source.Play();
            }
        }

        public virtual void OnButtonClick(GameObject target)
        {
            if (isLocked)
            {
                PlayLockedSound();
                return;
            }
            screenManager.OpenScreen(screenIndex);
        }
    }
}
