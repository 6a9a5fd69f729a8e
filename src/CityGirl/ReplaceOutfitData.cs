/*
 * Describes an outfit change as two lists, items to remove and items to add, plus an animation
 * target name. It is the payload of AvatarOutfitReplaceSignal. CleanDuplicateItems drops items
 * that appear in both lists, so an item is not removed and then added straight back.
 */
namespace TabTale.CityGirl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ReplaceOutfitData
	{
		public List<OutfitItemData> removeItems = new List<OutfitItemData>();

		public List<OutfitItemData> addItems = new List<OutfitItemData>();

		public string animationTarget = string.Empty;

		public void resetData(string animationTarget = "")
		{
			this.animationTarget = animationTarget;
			addItems.Clear();
			removeItems.Clear();
		}

		public void AddItem(OutfitItemData item)
		{
			addItems.Add(item);
		}

		public void RemoveItem(OutfitItemData item)
		{
			removeItems.Add(item);
		}

		public void FillAddList(List<OutfitItemData> items)
		{
			// Replaces the list with clones instead of appending, so later edits to the source
			// list don't reach it.
			addItems = items.Select(item => item.Clone()).ToList<OutfitItemData>();
		}

		public void FillRemoveList(List<OutfitItemData> items)
		{
			removeItems = items.Select(item => item.Clone()).ToList<OutfitItemData>();
		}

		/// <summary>
		/// in same cases we may want to remove an item just to add it again, this method clears these items 
		/// </summary>
		public void CleanDuplicateItems()
		{
			// Membership and removal use OutfitItemData's equality. With add {A, B} and remove {B,
			// C}, the result is add {A} and remove {C}. Matches are removed from addItems only
			// after the loop, because removing them from the list being enumerated would throw.
			List<OutfitItemData> duplicateItems = new List<OutfitItemData>();

			foreach (OutfitItemData item in addItems)
			{
				if (removeItems.Contains(item))
				{
					duplicateItems.Add(item);
					removeItems.Remove(item);
				}
			}

			foreach (OutfitItemData item in duplicateItems)
			{
				addItems.Remove(item);
			}
		}
	}
}
