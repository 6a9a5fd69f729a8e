using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class CollectRewardsSignal : Signal<IList<RewardItemData>> {
    }
}
