/*
 * Handles the animation event registered under "BasePose_Reached" by making the avatar's doll
 * refresh its location markers.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public class BasePoseEvent : PlayerAnimationEvent
    {
        public BasePoseEvent(string id, string eventName) : base(id, eventName) { }

        protected override void Handle(PlayerAvatar playerAvatar, AnimationEvent animationEvent)
        {
            playerAvatar.Doll.RefreshLocationMarkers();
        }
    }
}
