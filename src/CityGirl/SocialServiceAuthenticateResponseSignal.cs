/*
 * Signal carrying an authentication result and the platform social id.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialServiceAuthenticateResponseSignal : Signal<bool,string>
    {
    }
}
