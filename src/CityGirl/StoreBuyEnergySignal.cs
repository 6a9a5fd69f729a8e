using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
    // =======================================================================
    public class StoreBuyEnergySignal : Signal<List<CostData>, int, Vector3, Canvas> {
    }
}
