/*
 * Collects one pending reward by id: the model returns the stored reward, which is forwarded as a
 * one-item list.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using strange.extensions.command.impl;

	class CollectPendingRewardCommand : Command
	{
		[Inject]
		public int pendingId { get; set; }

		[Inject]
		public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        [Inject]
		public CollectRewardsSignal collectRewardsSignal { get; set; }

        public override void Execute()
		{
			var reward = pendingRewardsStateModel.RetrieveReward(pendingId);
			// An unknown id gives null, and then nothing is dispatched.
			if (reward == null)
				return;

            collectRewardsSignal.Dispatch(new List<RewardItemData>()
            {
                reward
            });
		}
	}

	/// <summary>
	/// Carries the int that the command above injects as pendingId.
	/// </summary>
	public class CollectPendingRewardSignal : strange.extensions.signal.impl.Signal<int>
	{
	}
}
