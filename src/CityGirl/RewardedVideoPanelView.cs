using TabTale.Monetization;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The rewarded video offer panels ("Ad/RewardedVideoPanel", "Ad/RewardedVideoJobPanel"):
    /// Watch asks for the video, then closes the panel; closing it otherwise (back) declines the
    /// offer. The command that opened the panel hears both.
    /// </summary>
    public class RewardedVideoPanelView : BaseModalView
    {
        [Inject]
        public ShowRewardedAdSignal showRewardedAdSignal { get; set; }

        public void OnWatchClick()
        {
            showRewardedAdSignal.Dispatch();
            CloseModalView();
        }
    }
}
