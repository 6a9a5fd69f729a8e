/*
 * Signal pairing a social network value with a boolean flag.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkServerVerificationCompleteSignal : Signal<SocialStateData.Network, bool> { }
}
