using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Sent after the rewards were added as pending, so the scene can fly them from their origin.
	/// Same payload as GivePickupRewardsSignal, one link later in the chain.
	/// </summary>
	public class PopPickupRewardsSignal : Signal<PickupRewardData>
	{
	}

	/// <summary>
	/// Rewards that fly from a world position to the HUD (or to target, when set).
	/// </summary>
	public class PickupRewardData
	{
		public IList<RewardItemData> rewards;
		public Vector3 origin;
		public bool instantCollect;
		public Canvas canvas;
		public HudPropertyView target;

		public PickupRewardData(IList<RewardItemData> rewards, Vector3 origin, bool instantCollect = false, Canvas canvas = null)
		{
			this.rewards = rewards;
			this.origin = origin;
			this.instantCollect = instantCollect;
			this.canvas = canvas;
		}
	}
}
