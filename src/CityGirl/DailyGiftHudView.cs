using strange.extensions.mediation.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The daily gift box in the HUD. The daily gift tutorial shows it and points at it; its button
    /// opens the daily gift panel.
    /// </summary>
    public class DailyGiftHudView : View
    {
        [Inject]
        public OpenDailyGiftPanelSignal openDailyGiftPanelSignal { get; set; }

        public GameObject box;

        public void ShowBox()
        {
            box.SetActive(true);
        }

        public void OnBoxClicked()
        {
            openDailyGiftPanelSignal.Dispatch();
        }
    }
}
