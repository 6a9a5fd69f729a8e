/*
 * Carries the AvatarItemTestData of the clicked or toggled item.
 */
using UnityEngine;
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
    public class TestAvatarItemSignal : Signal<AvatarItemTestData> { }
}
