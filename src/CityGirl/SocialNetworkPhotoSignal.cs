/*
 * Signal carrying a user id and that user's downloaded picture.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class SocialNetworkPhotoSignal : Signal<string, Texture>
    {
    }
}
