/*
 * Strange-IoC signal that passes one CustomizationTarget to each listener.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl.AvatarSystem
{
    public class ReactToCustomization : Signal<CustomizationTarget> { }
}
