/*
 * Keeps a local queue of pending rewards and saves after each change. Each reward is tagged with a
 * pending id from an in-memory counter. Rewards arrive singly, by type and value, or as a batch
 * built from the reward config. RetrieveReward takes one out by its id and returns it. The counter
 * restarts at zero on every init.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.signal.impl;
	using System.Collections.Generic;
	using System.Linq;

	public class PendingRewardsStateModel : StateModel<PendingRewardsStateData>
	{
		/// <summary>
		/// Last id handed out; GetNextPendingId pre-increments, so after init the first id is 1.
		/// </summary>
		private int _maxPendingId = 0;

		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }

		protected override void SetLocalState()
		{
			_isLocalState = true;
		}

		protected override bool ValidateInit()
		{
			if (_data.items == null)
			{
				_data.items = new List<RewardItemData>();
			}

			_maxPendingId = 0;

			return true;
		}

		public int GetNextPendingId()
		{
			return ++_maxPendingId;
		}

		public bool AddReward(RewardItemData reward)
		{		
			// The id is written to the caller's object first, and then a clone of it is stored.
			reward.UpdatePendingId(GetNextPendingId());
			_data.items.Add(reward.Clone());

			return Save();
		}

		public RewardItemData AddReward(string type, int value)
		{
			RewardItemData item = new RewardItemData();

			item.type = type;
			item.value = value;

			AddReward(item);

			return item;
		}

		public bool AddRewards(IList<RewardItemData> rewards)
		{
			foreach (RewardItemData item in rewards)
			{
				item.UpdatePendingId(GetNextPendingId());
				// Unlike the single AddReward, the batch stores the given objects themselves
				// rather than clones.
				_data.items.Add(item);				
			}

			return Save();
		}

		public IList<RewardItemData> CreateRewards(string rewardId)
		{
			IList<RewardItemData> rewards = rewardConfigModel.GetReward(rewardId);
			AddRewards(rewards);

			return rewards;
		}

		public RewardItemData RetrieveReward(int pendingId)
		{
			// The first match wins; an unknown id logs a warning and returns null without saving.
			RewardItemData reward = _data.items.FirstOrDefault(item => item.pendingId == pendingId);

			if (reward == null)
			{
				Logger.LogWarning(_loggerModule, "ClearReward - called with non existing reward id=" + pendingId + ". List=" + _data.ToLogString());
				return null;
			}

			_data.items.Remove(reward);
			Save();

			return reward;
		}

		public bool ClearAllRewards()
		{
			_data.items.Clear();
            return Save();
		}
	}
}
