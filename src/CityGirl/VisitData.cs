/*
 * Extends avatar data with inventory and rating, and hands out clones, not the stored items, of
 * the inventory items in one category.
 */
using System.Linq;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	public class VisitData : AvatarData
	{
		public InventoryStateData Inventory;
		public RatingData Rating;

		public VisitData ()
		{
		}

		public IEnumerable<InventoryItemData> GetOutfitItemsOfCategory(string categoryId)
		{
			return Inventory.items
				.Where(item=> item.IsOfCategory(categoryId))
				.Select(item=> item.Clone());
		}

	}
}
