/*
 * Handles reaching a rank. For a positive rank, it stores that rank's rewards as the pending data
 * for the rank-up panel and then opens the panel. Feature unlocking by level runs for any rank
 * value, zero and negative included.
 */
using System.Linq;

namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;

    public class RankUpCommand : OpenDialogCommand
    {
        [Inject]
        public int rank { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

		[Inject]
		public EventFeatureStateModel evenFeatureStateModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        public override void Execute()
        {
            if (rank > 0)
            {
                // The reward key is "Rank" plus the number, so rank 3 reads "Rank3". The rewards
                // are stored before the panel is added.
                playerStateModel.SetPendingDialog("Ranks/RankUpPanel", rewardConfigModel.GetReward("Rank" + rank).ToList());
                modalityManager.Add(new AppModalHandle("Ranks/RankUpPanel"), false);
            }

			evenFeatureStateModel.UnlockFeaturesByLevel();
        }
    }

    public class RankUpSignal : strange.extensions.signal.impl.Signal<int>{}
}
