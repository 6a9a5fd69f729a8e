/*
 * Serializable record of the player's progress: name, level, xp, rank, followers, energy with the
 * timestamp of its last update, a pending dialog with its reward items, party slots, string flags
 * and total seconds played. ToLogString builds a one-line dump. Clone makes a copy that gets its
 * own reward and flag lists.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using System.Linq;

	[System.Serializable]
	public class PlayerStateData : IStateData
	{
		public string name;

		public int level;

		public int xp;

		public int rank;

		public int followers;

		public int energy;

		/// <summary>
		/// Server-format time string; PlayerStateModel converts it with ServerTimeService.ToLocal
		/// and measures energy regeneration from it.
		/// </summary>
		public string energyTime;

		public string pendingDialog = string.Empty;

		public List<RewardItemData> pendingDialogReward = new List<RewardItemData>();

		public int partySlots;

		public List<string> flags = new List<string>();

		public int totalSecondsGamePlayed;

		public string GetStateName()
		{
            return "playerState";
		}

        public string ToLogString()
        {
			return "{ name=\"" + name + "\" level=" + level + " xp=" + xp + " rank=" + rank + " energy=" + energy + " energyTime=" + energyTime + " followers=" + followers + " partySlots=" + partySlots + " totalMinutesGamePlayed=" + totalSecondsGamePlayed + " pendingDialog=\"" + pendingDialog + 
			       " pendingReward=" + (pendingDialogReward != null ? pendingDialogReward.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + ", ") : "no items") +
				   " flags= " + (flags != null ? flags.Aggregate(string.Empty, (text, next) => text + next + ", ") : "no flags") +
            	   " }";
        }

		public IStateData Clone()
		{
			var s = new PlayerStateData();

			s.name = name;
			s.level = level;
			s.xp = xp;
			s.rank = rank;
			s.energy = energy;
			s.energyTime = energyTime;
			s.partySlots = partySlots;
			s.pendingDialog = pendingDialog;
			// Both lists must be non-null; the field initializers and
			// PlayerStateModel.ValidateInit keep them so. Reward items are cloned, while flags are
			// strings and need only a new list.
			s.pendingDialogReward = pendingDialogReward.Select(item => item.Clone()).ToList();
			s.flags = flags.Select(item => item).ToList();
			s.followers = followers;
			s.totalSecondsGamePlayed = totalSecondsGamePlayed;

			return s;
		}
	}
}
