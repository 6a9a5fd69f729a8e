/*
 * A parameterless signal that the inventory model dispatches after resetting the closet to default
 * items.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class InventoryBurnClosetSignal:Signal{}
}
