/*
 * Shows a rewarded video through the PSDK rewarded-ads service and turns the outcome into one
 * dispatch of VideoAdCompleteSignal. When no ad is ready it reports false at once. Otherwise it
 * retains itself, shows the ad and waits for the PSDK closed-with-result event, which dispatches
 * the rewarded flag and releases the command.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using TabTale.Monetization;
using TabTale.Plugins.PSDK;

namespace TabTale.CityGirl
{
    public class ShowRewardedAdCommandImpl : RetainableCommand
    {
        [Inject]
        public VideoAdCompleteSignal videoAdCompleteSignal { get; set; }

        [Inject]
        public BgMusicChannel musicChannel { get; set; }

        public override void Execute()
        {
            base.Execute();

            if (!PSDKMgr.Instance.GetRewardedAdsService().IsAdReady())
            {
                Logger.LogWarning("ShowRewardedAdCommandImpl: Video ad was not ready! returning false");
                // Report the failure once and release, so no ad is shown and no close event follows.
                videoAdCompleteSignal.Dispatch(false);
                Release();
                return;
            }

            DebugLoadingView.SetWarning("trying to show rewarded video");
            ShowVideo();
        }

        private void ShowVideo()
        {
            // Retaining before ShowAd keeps the command alive until the close event arrives.
            Retain();

            PSDKMgr.Instance.GetRewardedAdsService().ShowAd();
        }


        #region Event Handlers
        protected override void AddListeners()
        {
            base.AddListeners();
            // These subscriptions must stay matched with the unsubscribes in RemoveListeners so
            // both handlers are detached when the command is cleaned up.
            PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdDidClosedWithResultEvent += OnRewardedAdDidClosedWithResultEvent;
            PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdWillShowEvent += OnRewardedAdWillShowEvent;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdDidClosedWithResultEvent -= OnRewardedAdDidClosedWithResultEvent;
            PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdWillShowEvent -= OnRewardedAdWillShowEvent;
        }

        private void OnRewardedAdWillShowEvent()
        {
            DebugLoadingView.SetWarning("Rewarded ad will show!");
        }

        void OnRewardedAdDidClosedWithResultEvent(bool rewarded)
        {
            Logger.LogWarning("Rewarded ad closed, did reward:" + rewarded);

            // Listeners receive the service's flag unchanged: true when the ad reported a reward.
            videoAdCompleteSignal.Dispatch(rewarded);

            Release();
        }
        #endregion
    }
}
