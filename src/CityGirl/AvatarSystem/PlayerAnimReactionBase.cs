/*
 * Base component for reaction effects tied to an avatar zone. It finds the zone's avatar, waiting
 * frame by frame if none is set yet. It then subscribes the virtual OnReactionStarted and
 * OnReactionDone hooks to that avatar's animation controller. Subclasses override the hooks, and
 * OnDestroy unsubscribes them.
 */
using System.Collections;
using TabTale;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl.AvatarSystem
{
    [RequireComponent(typeof(AvatarZone))]
    public class PlayerAnimReactionBase : GameView
    {
        PlayerAnimationController _playerAnimationController;
        AvatarZone _avatarZone;

        /// <summary>
        /// Subscription happens in Start or later, so subclasses never see reactions that fired
        /// before that.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _avatarZone = GetComponent<AvatarZone>();
            PlayerAvatar playerAvatar = _avatarZone.Avatar;
            if (playerAvatar == null)
            {
                Logger.LogWarning(LoggerModules.AvatarSystem, string.Format("avatar zone {0} has no avatar yet - particle handler will wait for it", _avatarZone.name));
                StartCoroutine(WaitForAvatar());
                return;
            }

            _playerAnimationController = playerAvatar.AnimationController;
            AddReactionEvents();
        }

        /// <summary>
        /// Polls the zone's Avatar once per frame with no time limit and subscribes as soon as it
        /// is set.
        /// </summary>
        IEnumerator WaitForAvatar()
        {
            PlayerAvatar playerAvatar = _avatarZone.Avatar;
            while (playerAvatar == null)
            {
                yield return null;
                playerAvatar = _avatarZone.Avatar;
            }

            _playerAnimationController = playerAvatar.AnimationController;
            AddReactionEvents();
        }

        void AddReactionEvents()
        {
            _playerAnimationController.ReactionStarted += OnReactionStarted;
            _playerAnimationController.ReactionDone += OnReactionDone;
        }

        void RemoveReactionEvents()
        {
            _playerAnimationController.ReactionStarted -= OnReactionStarted;
            _playerAnimationController.ReactionDone -= OnReactionDone;
        }

        protected virtual void OnReactionStarted(AvatarReaction reaction)
        {

        }

        protected virtual void OnReactionDone(AvatarReaction reaction)
        {

        }

        /// <summary>
        /// Unsubscribes only when a controller was found. If the object is destroyed while still
        /// waiting, the coroutine stops with it and nothing was subscribed.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_playerAnimationController != null)
            {
                RemoveReactionEvents();
            }
            base.OnDestroy();
        }
    }
}
