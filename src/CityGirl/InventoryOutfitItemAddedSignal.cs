/*
 * A signal that carries a copy of an inventory item just added or updated.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
public class InventoryOutfitItemAddedSignal:Signal<InventoryItemData>{}
}
