/*
 * Shows a mask object while the player avatar is being dressed, so clicks are blocked. When
 * listeners are added, it uses a PlayerAvatar already in the scene. If there is none, it waits for
 * the engine's PlayerAvatarShown event. AboutToDressEvent then turns the mask on, and
 * OutfitItemSetToDoll turns it off. RemoveListeners unhooks the tracked avatar's events and the
 * engine event.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class BlockEventsWhileDressingAvatar : GameView
    {
        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        public GameObject mask;

        private PlayerAvatar _avatar;

        protected override void AddListeners()
        {
            base.AddListeners();

            // Looks for an existing avatar first, since PlayerAvatarShown would not fire for one
            // already shown.
            _avatar = FindObjectOfType<PlayerAvatar>();

            if (_avatar == null)
            {
                avatarEngine.PlayerAvatarShown += HandlePlayerAvatarShown;
            }
            else
            {
                AddAvatarEvents();
            }
        }

        protected override void RemoveListeners()
        {
            RemoveAvatarEvents();

            // Removing a handler that was never added has no effect on a C# event, so this is done
            // either way.
            avatarEngine.PlayerAvatarShown -= HandlePlayerAvatarShown;

            base.RemoveListeners();
        }

        /// <summary>
        /// Stays subscribed to PlayerAvatarShown, so a later shown avatar replaces _avatar and is
        /// hooked as well.
        /// </summary>
        private void HandlePlayerAvatarShown(PlayerAvatar avatar)
        {
            _avatar = avatar;

            AddAvatarEvents();
        }

        private void AddAvatarEvents()
        {
            _avatar.AboutToDressEvent += HandleAboutToDressEvent;
            _avatar.OutfitItemSetToDoll += HandleOutfitItemSetToDoll;
        }

        private void RemoveAvatarEvents()
        {
            if (_avatar != null)
            {
                _avatar.AboutToDressEvent -= HandleAboutToDressEvent;
                _avatar.OutfitItemSetToDoll -= HandleOutfitItemSetToDoll;
            }
        }

        private void HandleAboutToDressEvent()
        {
            BlockClickEvents();
        }

        private void HandleOutfitItemSetToDoll(OutfitItemData obj)
        {
            ReleaseClickEvents();
        }

        private void BlockClickEvents()
        {
            // A false return is logged as a missing mask reference, and the click block does not
            // happen.
            if (!mask.SetActiveSafe(true))
            {
                Logger.LogWarning("BlockEventsWhileDressingAvatar:mask reference is null");
            }
        }

        private void ReleaseClickEvents()
        {
            mask.SetActiveSafe(false);
        }

    }
}
