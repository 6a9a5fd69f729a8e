using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    /// <summary>
    /// Carries no payload, so listeners are called with no arguments.
    /// </summary>
    public class CleanTutorialUISignal : Signal {
    }
}
