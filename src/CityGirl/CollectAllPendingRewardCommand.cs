/*
 * Collects every pending reward at once. When the stored list is non-empty, it is sent through
 * CollectRewardsSignal and the model is then cleared, with HUD property animation switched off
 * while this happens.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using strange.extensions.command.impl;

	class CollectAllPendingRewardCommand : Command
	{
		[Inject]
		public string scene { get; set; }

		[Inject]
		public PendingRewardsStateModel pendingRewardsStateModel { get; set; }

        [Inject]
		public CollectRewardsSignal collectRewardsSignal { get; set; }

        [Inject]
        public EnableHudPropertyAnimSignal enableHudPropertyAnimSignal { get; set; }

        public override void Execute()
		{
            List<RewardItemData> rewards = pendingRewardsStateModel.GetState().items;

            if (rewards.Count > 0)
            {
                // Animation is turned off before the dispatch and the clear, and turned back on
                // only after both. An empty list skips all four steps.
                enableHudPropertyAnimSignal.Dispatch(false);
                collectRewardsSignal.Dispatch(rewards);
                pendingRewardsStateModel.ClearAllRewards();
                enableHudPropertyAnimSignal.Dispatch(true);
            }
		}
	}
}
