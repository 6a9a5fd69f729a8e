using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class GivePickupRewardsSignal : Signal<PickupRewardData> {
    }
}
