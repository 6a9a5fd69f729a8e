/*
 * Describes unlock conditions as typed name/value pairs and answers gate questions over a list of
 * them. Every static check goes through GetRestrictionValue, which scans the list for the first
 * entry whose type matches and falls back to a default when none does. The level, rank and unlock
 * checks combine those lookups. Clone and the two string forms read single entries or whole lists
 * without changing them.
 */
using System;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    [Serializable]
    public class RestrictionData
    {
        public int index;
        public string type;
        public int value;

        public RestrictionData()
        {
        }
             
        public override string ToString()
        {
            return "[" + index + "]" + type + "=" + value;
        }

		public string ToUiString()
		{
			return type.ToString() + " " + value;
		}

        public static int GetLevel(List<RestrictionData> restrictions)
        {
            return GetRestrictionValue(restrictions, "Level");
        }

        public static int GetRank(List<RestrictionData> restrictions)
        {
            return GetRestrictionValue(restrictions, "Rank");
        }

        /// <summary>
        /// True only when the Level entry equals level exactly, so it marks the moment of unlocking
        /// rather than any later level; with no Level entry the -1 default never matches a
        /// non-negative level.
        /// </summary>
        public static bool IsUnlockedNowByLevel(List<RestrictionData> restrictions, int level)
        {
            return GetRestrictionValue(restrictions, "Level") == level;
        }

        public static bool IsUnlockedNowByRank(List<RestrictionData> restrictions, int rank)
        {
            return GetRestrictionValue(restrictions, "Rank") == rank;
        }

        /// <summary>
        /// Example: Level=5 with no Rank or MaxLevel entries, level 7 and rank 0 gives 5&lt;=7,
        /// -1&lt;=0 and 999&gt;=7, so true; a null or empty list passes for any level from -1 to
        /// 999 and any rank from -1.
        /// </summary>
        public static bool IsUnlocked(List<RestrictionData> restrictions, int level, int rank)
        {
            return GetRestrictionValue(restrictions, "Level") <= level 
                && GetRestrictionValue(restrictions, "Rank") <= rank
                    && GetRestrictionValue(restrictions, "MaxLevel") >= level;
        }

        public static int GetRestrictionValue(List<RestrictionData> restrictions, string restrictionType)
        {
            // Missing entries default to -1 so lower bounds pass for any level or rank of -1 or
            // more, except MaxLevel, whose 999 default leaves the upper bound open.
            int nonDefinedValue = restrictionType == "MaxLevel" ? 999 : -1;
            if (restrictions == null)
            {
                return nonDefinedValue;
            }
            foreach (var item in restrictions)
            {
                // Types compare case-sensitively and the first match wins, so a later entry with
                // the same type is ignored.
                if (item.type == restrictionType)
                {
                    return item.value;
                }
            }
            return nonDefinedValue;
        }

		public static string ToUiString(List<RestrictionData> restrictions)
		{
			if (restrictions == null)
			{
				return string.Empty;
			}
			var text = string.Empty;
			var i = 0;
			foreach (var item in restrictions)
			{
                // The post-increment puts no separator before the first entry, giving e.g. "Level
                // 5, Rank 2".
                text = text + (i++ <= 0 ? string.Empty : ", ") + item.type + " " + item.value;
			}
			return text;
		}

        public RestrictionData Clone()
        {
            var clone = new RestrictionData();
            clone.index = this.index;
            clone.type = this.type;
            clone.value = this.value;
            
            return clone;
        }
    }   
}
