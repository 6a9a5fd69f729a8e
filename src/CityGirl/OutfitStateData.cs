/*
 * Holds the saved outfit state, with its state-item lists, current and default outfit items, and
 * visit items. Clone copies each list item by item through each element's Clone. ToLogString
 * prints only the current and default items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitStateData : IStateData
	{
		public List<OutfitStateItemData> outfitItems = new List<OutfitStateItemData>();
		public List<OutfitStateItemData> defaultOutfitItems = new List<OutfitStateItemData>();
		
		public List<OutfitItemData> items = new List<OutfitItemData>();
		public List<OutfitItemData> defaultItems = new List<OutfitItemData>();
		
		public List<OutfitItemData> visitItems = new List<OutfitItemData>();
		
		public OutfitStateData () {}
		
		/// <summary>
		/// The name is static, so every instance reports the same state name.
		/// </summary>
		public static string StateName = "outfitState";
		public string GetStateName() { return StateName; }

        public string ToLogString()
        {
			string ret = "{ Outfit:\n";
			
            // Each item adds its log string and a newline, so an empty list adds nothing, while a
            // null list prints "no items".
            ret += ((items == null) ? "no items\n" : items.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n"));
			ret += "Default:\n"+((defaultItems == null) ? "no items\n" : defaultItems.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n"));

			return ret;
        }

		public IStateData Clone()
		{
			OutfitStateData clone = new OutfitStateData();

			// These two lists are read without a null check, so they must be non-null when Clone
			// runs.
			clone.outfitItems = outfitItems.Select(item => item.Clone()).ToList();
			clone.defaultOutfitItems = defaultOutfitItems.Select(item => item.Clone()).ToList();
			
			// When items is null, the clone keeps its own new empty list, so a cloned state has an
			// empty items list rather than a null one.
			if( items != null)
				clone.items = items.Select(item => item.Clone()).ToList();

			if( defaultItems != null)
				clone.defaultItems = defaultItems.Select(item => item.Clone()).ToList();

			if( defaultItems != null)
				clone.defaultItems = defaultItems.Select(item => item.Clone()).ToList();
			
			if( visitItems != null)
				clone.visitItems = visitItems.Select(item => item.Clone()).ToList();

			return clone;
		}
		
	}
}
