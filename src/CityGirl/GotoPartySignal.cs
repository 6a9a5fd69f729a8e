/*
 * Declares a party navigation signal that carries a string, and a response signal that carries a
 * bool.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl{
    public class GotoPartySignal : strange.extensions.signal.impl.Signal<string>{ }

    public class GotoPartySignalResponse : strange.extensions.signal.impl.Signal<bool>{ }
}
