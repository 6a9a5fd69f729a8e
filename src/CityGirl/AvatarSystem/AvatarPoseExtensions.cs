/*
 * Null-tolerant helpers on AvatarPose: one returns a display name with a fallback, and the other
 * finds the pose state that the animator's current state matches.
 */
using System.Linq;
using UnityEngine;


namespace TabTale.CityGirl.AvatarSystem
{
    public static class AvatarPoseExtensions
    {
        public static string GetName(this AvatarPose _this)
        {
            if (_this == null)
                return "unknown";

            return _this.Name;
        }

        public static string GetState(this AvatarPose _this, AnimatorStateInfo animatorState)
        {
            if (_this == null)
                return null;

            // The first entry in States that the animator reports through IsName wins. No match
            // gives "unknown", while a null pose gives null.
            var state = _this.States.FirstOrDefault(s => animatorState.IsName(s));

            return state != null ? state : "unknown";
        }
    }
}
