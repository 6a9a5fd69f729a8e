/*
 * Signal carrying a login result and the affected user's id.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkLoginCompletedSignal : Signal<SocialLoginResult, string>
    {
    }
}
