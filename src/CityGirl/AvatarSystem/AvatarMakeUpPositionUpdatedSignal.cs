/*
 * Strange-IoC signal whose listeners receive a Vector3 and a TranslatedPosition.
 */
using TabTale.CityGirl;
using UnityEngine;
using strange.extensions.signal.impl;
namespace TabTale.CityGirl.AvatarSystem
{
    public class AvatarMakeUpPositionUpdatedSignal : Signal<Vector3,TranslatedPosition>
    {
    }
}
