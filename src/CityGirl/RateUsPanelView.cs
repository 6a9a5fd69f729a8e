using UnityEngine.UI;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The rate-us panel ("RateUs/RateUsPanel") that RateUsSatisfactionPointCommand opens. The player
    /// rates the game (the store page opens) or answers not now; the don't-show-again choice sets
    /// RateUs.NeverShow. The answer goes out with the stored trigger through DeltaDNARateUsPopupSignal,
    /// and the panel closes.
    /// </summary>
    public class RateUsPanelView : BaseModalView
    {
        [Inject]
        public DeltaDNARateUsPopupSignal rateUsPopupSignal { get; set; }

        public Toggle dontShowAgainToggle;

        public void OnRateClick()
        {
            UnityEngine.Application.OpenURL(VersionInfo.StoreUrl);
            Answer("rate");
        }

        public void OnNotNowClick()
        {
            Answer("notNow");
        }

        private void Answer(string result)
        {
            bool dontShowAgain = dontShowAgainToggle.isOn;
            PlayerPrefs.SetValue(RateUs.NeverShow, dontShowAgain);
            rateUsPopupSignal.Dispatch(new RateUsPopupData(PlayerPrefs.GetValue("RateUsTrigger", string.Empty), result, dontShowAgain));
            CloseModalView();
        }
    }
}
