/*
 * Signals for requesting the purchase of an outfit pack and for reporting, as a bool, whether the
 * suggested outfit was bought.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    public class BuySuggestedOutfitSignal : Signal<OutfitPackConfigData> {
    }

    public class SuggestedOutfitCompleteSignal : Signal<bool> {
    }

}
