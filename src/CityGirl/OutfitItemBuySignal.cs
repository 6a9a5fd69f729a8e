/*
 * Outfit purchase signals: the request carries an item id, and completion carries the bought
 * config.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class OutfitItemBuySignal : Signal<string> {
    }

    public class OutfitItemBuyCompleteSignal : Signal<OutfitItemConfigData> {
    }
}
