/*
 * Signal carrying an app request or invite outcome and its raw result text.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkAppRequestSignal : Signal<bool, string>
    {
    }
}
