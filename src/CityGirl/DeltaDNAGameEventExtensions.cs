using System.Collections.Generic;
using DeltaDNA;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Puts the game's rewards into a DeltaDNA event the way the commands write one by hand: a
	/// "reward" parameter with the reward's name and its items as products.
	/// </summary>
	public static class DeltaDNAGameEventExtensions
	{
		public static GameEvent AddReward(this GameEvent gameEvent, string rewardName, IEnumerable<RewardItemData> rewards)
		{
			var rewardProducts = new Product().AddRewards(rewards);
			return gameEvent.AddParam("reward", new Params().AddParam("rewardProducts", rewardProducts).AddParam("rewardName", rewardName));
		}
	}
}
