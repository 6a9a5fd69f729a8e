/*
 * Signal carrying a Vector2, dispatched by FixCameraToBoundaries on a non-zero boundary result.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;
    using UnityEngine;

    public class CameraFixToBoundariesSignal : Signal<Vector2>
    {
    }
}
