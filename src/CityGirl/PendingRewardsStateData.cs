/*
 * Serializable state holding the list of pending reward items under the state name it reports. It
 * can print those items for logging and deep-copy them item by item.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using System.Linq;

	[System.Serializable]
	public class PendingRewardsStateData : IStateData
	{
		public static string StateName = "pendingRewardState";

		public List<RewardItemData> items;

		public string GetStateName()
		{
			return StateName;
		}

		public string ToLogString()
		{
			string s = "{";

			if (items != null)
			{
				s += items.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + ", ");
			}
			else
			{
				s += " no rewards";
			}

			return s + "}";
		}

		public IStateData Clone()
		{
			var s = new PendingRewardsStateData();

			// items must be non-null here; PendingRewardsStateModel.ValidateInit replaces a null
			// list with an empty one.
			s.items = items.Select(item => item.Clone()).ToList();

			return s;
		}
	}
}
