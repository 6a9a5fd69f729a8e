/*
 * Opens the rewarded-ad offer dialog with the job-panel prefab, and this path also decides which
 * close event ends the command.
 */
namespace TabTale.CityGirl
{
    public class OpenJobStartBonusRewardedAdPanelCommand : OpenRewardedAdOfferPanelCommand
    {
        protected override string GetPrefabPath()
        {
            return "Ad/RewardedVideoJobPanel";
        }
    }
}
