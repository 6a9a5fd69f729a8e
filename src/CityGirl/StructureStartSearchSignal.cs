/*
 * Strange signal type whose listeners receive a single string argument.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class StructureStartSearchSignal : Signal<string>
    {
    }

}
