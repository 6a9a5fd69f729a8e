/*
 * Punishes a low fashion score the same way MissionFailedCommand punishes a failed mission and
 * differs only in its two keys. It reads a per-mille loss from the general parameters and draws a
 * reason text from the low-score selection pool. Both are dispatched as one follower-loss request.
 */
using TabTale;
using strange.extensions.command.impl;
namespace TabTale.CityGirl
{
    public class StyleMeterFailedCommand :Command
    {

        private const string textPoolKey = "FollowerLossText_LowFashionScore";
        private const string failedPunishmentKey = "FashionLowScorePermilPunishment";

        [Inject]
        public LoseFollowersRequestSignal loseFollowersSignal { get; set; }

        [Inject]
        public SelectionPoolConfigModel selectionPool { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        public override void Execute()
        {
            int followersLostPermilPunishment = generalParameterConfigModel.GetInt(failedPunishmentKey);
            SelectionPoolConfigData config = selectionPool.SelectByProbability(textPoolKey);
            string text = config.selectedItem.data;
            loseFollowersSignal.Dispatch(followersLostPermilPunishment, text);
        }
    }
}
