/*
 * Unity asset that holds a single animation clip in its clips field.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    [System.Serializable]
    public class MotionClipPackage : ScriptableObject
    {
        public AnimationClip clips;
    }
}
