/*
 * Signal that carries the offer data for the general rewarded-ad offer panel.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenRewardedAdOfferPanelSignal : Signal<RewardedAdOfferData>
    {
    }
}
