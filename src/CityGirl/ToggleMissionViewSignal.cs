/*
 * Signal carrying a mission id plus true to expand or false to collapse it.
 */
using strange.extensions.signal.impl;
namespace TabTale.CityGirl
{
    public class ToggleMissionViewSignal : Signal<string, bool>
    {
    }
}
