/*
 * Parameterless signal that the job contract view dispatches when Start is pressed.
 */
using strange.extensions.signal.impl;
using TabTale.CityGirl;

namespace TabTale.CityGirl {
    public class JobContractClosedSignal : Signal { 
    }
}
