using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StartTutorialByTriggerSignal : Signal<TutorialTriggerData> {
    }
}
