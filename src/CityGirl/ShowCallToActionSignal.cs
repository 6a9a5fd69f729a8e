/*
 * Signals for call-to-action icons: show carries a structure id, hide carries nothing.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{

    public class ShowCallToActionSignal : Signal<string> { }
    public class HideCallToActionSignal : Signal {}
}
