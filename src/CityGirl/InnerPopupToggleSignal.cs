/*
 * Declares a Strange IoC signal whose listeners receive a bool and a Vector3.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class InnerPopupToggleSignal : strange.extensions.signal.impl.Signal<bool, Vector3> { }
}
