/*
 * Names the reward kinds as string constants, so code can store and compare them as plain strings.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class RewardType
    {
        /// <summary>
        /// Comparisons with == are exact and case-sensitive, so spelling and case must agree with
        /// the strings these values are compared against.
        /// </summary>
        public const string Cash = "Cash";
        public const string Diamonds = "Diamonds";
        public const string XP = "XP";
        public const string Followers = "Followers";
        public const string Energy = "Energy";
        public const string SocialPoints = "SocialPoints";
        public const string CollectibleItems = "CollectibleItems";
        public const string CollectibleSets = "CollectibleSets";
        public const string JobPoints = "JobPoints";
        public const string DressItem = "DressItem";
        public const string SkillPoints = "SkillPoints";
        public const string CareerPointsFilm = "CareerPointsFilm";
        public const string CareerPointsMusic = "CareerPointsMusic";
        public const string CareerPointsMedia = "CareerPointsMedia";
        public const string CareerPointsFashion = "CareerPointsFashion";
		public const string Time = "Time";
    }
}
