/*
 * Parameterless signal dispatched when the Facebook SDK finishes initializing.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkInitSignal : Signal
    {
    }
}
