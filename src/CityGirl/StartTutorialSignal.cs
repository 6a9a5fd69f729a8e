using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StartTutorialSignal : Signal<string> {
    }
}
