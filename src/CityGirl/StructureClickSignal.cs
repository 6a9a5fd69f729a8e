/*
 * Strange signal whose listeners receive one string; MapStructureView exposes it as its click
 * event.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class StructureClickSignal : Signal<string>
    {
    }
}
