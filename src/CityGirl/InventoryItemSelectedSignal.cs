/*
 * Signal carrying a string and a bool, the itemId and useDefaults pair that
 * OutfitItemSelectedCommand injects.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class InventoryItemSelectedSignal : Signal<string, bool>
	{
	}
}
