/*
 * Assembly-internal static double for debug time counting, initially zero.
 */
using TabTale.CityGirl;
using TabTale;

namespace TabTale.CityGirl
{
    internal static class StateDebugTimeCounter
    {
        public static double time = 0;
    }
}
