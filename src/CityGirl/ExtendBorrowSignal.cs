/*
 * Carries the item, its cost and the extension in hours.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ExtendBorrowSignal : Signal<InventoryItemData, CostData, float> {}
}
