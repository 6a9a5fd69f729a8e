/*
 * Collects a chosen set of pending rewards. Only the pendingId of each incoming item is used; the
 * rewards actually sent come from the model.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.command.impl;
	using System.Collections.Generic;

	class CollectPendingRewardsCommand : Command
	{
		[Inject]
		public IList<RewardItemData> rewards { get; set; }

        [Inject]
        public CollectPendingRewardSignal collectPendingRewardSignal { get; set; }

        [Inject]
        public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        [Inject]
        public CollectRewardsSignal collectRewardsSignal { get; set; }

		public override void Execute()
		{
			var retrieveddRewards = new List<RewardItemData>();

			foreach (var reward in rewards)
			{
				var realReward = pendingRewardsStateModel.RetrieveReward(reward.pendingId);
				// Ids the model cannot resolve are skipped, so the dispatched list can be shorter
				// than the request, or empty.
				if (realReward != null)
				{
					retrieveddRewards.Add(realReward);
				}
			}

			// Unlike the collect-all command, this dispatches even when nothing was retrieved.
			collectRewardsSignal.Dispatch(retrieveddRewards);
		}
	}

	public class CollectPendingRewardsSignal : strange.extensions.signal.impl.Signal<IList<RewardItemData>>
	{
	}
}
