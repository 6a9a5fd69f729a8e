/*
 * Holds one serializable reward entry (type, amount, percent chance, collectible ids, extra info,
 * pending id) and turns it into a log string or an icon resource path chosen by its type; Clone
 * copies it so the copy's pending id can change on its own.
 */
using System;

namespace TabTale.CityGirl
{
	[Serializable]
	public class RewardItemData
	{
		public string type;
		public int value;
		public int chance;
		public string[] collectibleIds;
		public string extraInfo;
		/// <summary>
		/// Starts at -1 until UpdatePendingId sets it.
		/// </summary>
		public int pendingId = -1;

		public RewardItemData()
		{
		}

		public string ToLogString()
		{
			var retVal = "{ [pendingId="+pendingId+"] "+type+"="+value;
			if (type == "CollectibleItems" || type == "CollectibleSets")
			{
				retVal += "[";
				// Null ids still log as "[]"; each present id is followed by ", ", so ["a","b"]
				// logs as "[a, b, ]".
				if(collectibleIds!=null)
				{
					foreach (var collectibleId in collectibleIds)
					{
						retVal += collectibleId+", ";
					}
				}
				retVal += "]";
			}
			retVal += " (" + chance + "% chance) extraInfo="+extraInfo+" }";
			return retVal;
		}

		public void UpdatePendingId(int newId)
		{
			pendingId = newId;
		}

		public RewardItemData Clone()
		{

			var clone = new RewardItemData();
			clone.pendingId = pendingId;
			clone.type = type;
			clone.value = value;
			clone.chance = chance;
			// The array reference is copied, so the clone and the original share one
			// collectibleIds array.
			clone.collectibleIds = collectibleIds;
			clone.extraInfo = extraInfo;
			return clone;
		}

		public string GetIconPath()
		{
			switch (type)
			{
				case "Cash":
				case "Diamonds":
				case "Energy":
				case "JobPoints":
				case "Followers":
				case "Time":
					return "ResIcons/" + type;
				case "XP":
					return "ResIcons/starIcon";
				case "CollectibleItems":
					// Needs a non-null, non-empty collectibleIds, or indexing throws.
					return "ResIcons/" + collectibleIds[0];
				case "SkillPoints":
					return "Skills/SkillIcons/" + extraInfo;
                case "CareerPointsMusic":
                    return "Career/Icons/Music";
                case "CareerPointsFashion":
                    return "Career/Icons/Fashion";
                case "CareerPointsFilm":
                    return "Career/Icons/Film";
                case "CareerPointsMedia":
                    return "Career/Icons/Media";
            }
			// Types not listed above get an empty path.
			return string.Empty;
        }
	}


}
