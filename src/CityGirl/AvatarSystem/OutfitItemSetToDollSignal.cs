/*
 * Strange-IoC signal that passes one OutfitItemData to each listener.
 */
using TabTale.CityGirl.AvatarSystem;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl.AvatarSystem
{
    public class OutfitItemSetToDollSignal : Signal<OutfitItemData>
    {
    }
}
