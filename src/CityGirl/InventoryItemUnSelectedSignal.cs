/*
 * Signal carrying a string and a bool, the itemId and isTemporary pair that
 * OutfitItemUnSelectedCommand injects.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class InventoryItemUnSelectedSignal : Signal<string, bool>
	{
	}
}
