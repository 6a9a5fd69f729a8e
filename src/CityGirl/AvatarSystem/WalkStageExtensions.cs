/*
 * Classifies walk stages. Only Standing counts as having reached the destination, and every other
 * stage counts as walking, so IsWalking is always the negation of InDestination.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public static class WalkStageExtensions
    {
        public static bool InDestination(this AvatarWalker.WalkStage _this)
        {
            switch (_this)
            {
                case AvatarWalker.WalkStage.Standing: return true;
            }
            return false;
        }
        
        public static bool IsWalking(this AvatarWalker.WalkStage _this)
        {
            switch (_this)
            {
                case AvatarWalker.WalkStage.Standing: return false;
            }
            return true;
        }
    }
}
