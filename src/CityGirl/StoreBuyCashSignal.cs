using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StoreBuyCashSignal : Signal<string, Vector3, Canvas> {
    }
}
