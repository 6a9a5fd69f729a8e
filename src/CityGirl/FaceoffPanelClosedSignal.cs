/*
 * A StrangeIoC signal with no payload, so dispatching it passes no data to listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.command.api;

namespace TabTale.CityGirl
{
    public class FaceoffPanelClosedSignal : Signal
    {
    }
}
