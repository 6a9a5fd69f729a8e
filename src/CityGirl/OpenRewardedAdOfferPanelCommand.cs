/*
 * Shows a rewarded-ad offer dialog and stays retained until that dialog closes. If the player asks
 * for the ad while the dialog is open, the command reports the watch with the offer's location. If
 * the dialog closes without that request, it dispatches a false video result itself so listeners
 * still get an answer. Subclasses change only the prefab path.
 */
using TabTale.Monetization;

namespace TabTale.CityGirl
{
    using strange.extensions.injector.api;
    using strange.extensions.signal.impl;

    public class OpenRewardedAdOfferPanelCommand : OpenDialogCommand
    {
        [Inject]
        public RewardedAdOfferData offerData { get; set; }

        [Inject]
        public ShowRewardedAdSignal showRewardedAdSignal { get; set; }

        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        [Inject]
        public VideoAdCompleteSignal videoAdCompleteSignal { get; set; }

        [Inject]
        public RvWatchSignal deltaDNARvWatchSignal { get; set; }

        /// <summary>
        /// Set once the player requests the ad from the dialog, and decides whether closing the
        /// dialog must report a failed video.
        /// </summary>
        private bool _waitingForAd;

        protected virtual string GetPrefabPath()
        {
            return "Ad/RewardedVideoPanel";
        }

        public override void Execute()
        {
            modalityManager.Add(new AppModalHandle<RewardedAdOfferData>(GetPrefabPath(), offerData), true);
            Retain();
        }

        #region event handlers
        protected override void AddListeners()
        {
            base.AddListeners();
            modalClosedSignal.AddListener(OnModalClosed);
            showRewardedAdSignal.AddListener(OnShowRewardedAdRequest);
        }

        private void OnShowRewardedAdRequest()
        {
            // Unsubscribes first so a second request from the same dialog does not report another
            // watch.
            showRewardedAdSignal.RemoveListener(OnShowRewardedAdRequest);
            _waitingForAd = true;
            deltaDNARvWatchSignal.Dispatch(offerData.location);
        }
         

        protected virtual void OnModalClosed(string id)
        {
            // Closes of other modals are ignored, and only the id equal to this command's prefab
            // path releases it.
            if (id == GetPrefabPath())
            {
                if (!_waitingForAd)
                {
                    //We didn't get to the ad - so send a false result
                    videoAdCompleteSignal.Dispatch(false);
                }
                Release();
            }
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            modalClosedSignal.RemoveListener(OnModalClosed);
            showRewardedAdSignal.RemoveListener(OnShowRewardedAdRequest);
        }
        #endregion
    }
}
