using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class BackToCurrentOutfitSignal : Signal {
    }
}
