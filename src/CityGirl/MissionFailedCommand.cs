/*
 * Punishes a failed mission. It reads the per-mille follower loss from the general parameters and
 * picks a reason text from the failed-mission selection pool with SelectByProbability. It then
 * dispatches both as a follower-loss request, which LoseFollowersCommand turns into an actual
 * loss.
 */
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class MissionFailedCommand : Command
    {
        private const string textPoolKey = "FollowerLossText_FailedMission";
        private const string failedPunishmentKey = "MissionFailedPermilPunishment";

        [Inject]
        public LoseFollowersRequestSignal loseFollowersSignal { get; set; }

        [Inject]
        public SelectionPoolConfigModel selectionPool { get; set; }

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        public override void Execute()
        {
            // This is read without a default value, unlike the other GetInt lookups in these
            // commands.
            int followersLostPermilPunishment = generalParameterConfigModel.GetInt(failedPunishmentKey);
            SelectionPoolConfigData config = selectionPool.SelectByProbability(textPoolKey);
            string text = config.selectedItem.data;
            loseFollowersSignal.Dispatch(followersLostPermilPunishment, text);
        }
    }
}
