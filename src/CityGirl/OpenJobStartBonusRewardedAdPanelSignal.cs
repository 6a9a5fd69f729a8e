/*
 * Signal that carries the offer data for the job-start bonus rewarded-ad panel.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenJobStartBonusRewardedAdPanelSignal : Signal<RewardedAdOfferData>
    {
    }
}
