/*
 * Signal whose payload lists outfit items to add and remove.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.signal.impl;

    public class AvatarOutfitReplaceSignal : Signal<ReplaceOutfitData>
    {
    }
}
