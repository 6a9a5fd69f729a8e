/*
 * Signal with one string argument, matching the item id that OutfitItemSelectedForPartyCommand
 * injects.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class InventoryItemSelectedForPartySignal : Signal<string>
	{
	}
}
