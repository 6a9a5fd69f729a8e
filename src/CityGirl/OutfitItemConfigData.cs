/*
 * Represents one purchasable outfit item from the "outfit_item_config" table, with its quantity,
 * rating points, costs, restrictions and an ItemPropertyData that holds its category, target and
 * interference targets. Clone deep-copies costs, restrictions and the property. The category,
 * target and interference checks all read itemProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
	[Serializable]
	public class OutfitItemConfigData : IConfigData
	{
		public string id;
		public bool isLocal;
		public int index;
		public string name;
		public int quantity;
		public int ratePoints;
		public List<RestrictionData> restrictions;
        public List<CostData> costs;
		public ItemPropertyData itemProperty;
		
		public string GetTableName ()
		{
			return "outfit_item_config";
		}

		public string GetId ()
		{
			return id;
		}

		public bool IsLocal ()
		{
			return isLocal;
		}

		public string ToLogString()
		{
			// Null cost or restriction lists print as empty parentheses, and a null property
			// prints "null".
			return "{ OutfitItem: [" + index + "] \"" + name+"\" (id=" + id + ") ratePoints=" + ratePoints  + 
				" quantity=" + quantity + " costs=(" + ((costs != null) ? costs.Aggregate(string.Empty, (text, next) => text + next.ToString() + " ") : string.Empty) + ") restrictions=(" + 
				((restrictions != null) ? restrictions.Aggregate(string.Empty, (text, next) => text + next.ToString() + " ") : string.Empty) + ") property=" + (itemProperty != null ? itemProperty.ToLogString() : "null") + "}";
		}

		public IConfigData Clone()
		{
			OutfitItemConfigData newOutfitItemConfigData = new OutfitItemConfigData();
			newOutfitItemConfigData.id = id;
			newOutfitItemConfigData.isLocal = isLocal;
			newOutfitItemConfigData.index = index;
			newOutfitItemConfigData.name = name;
			newOutfitItemConfigData.quantity = quantity;
			newOutfitItemConfigData.ratePoints = ratePoints;
            // Each cost is cloned, and a null list stays null in the copy.
            newOutfitItemConfigData.costs = (costs != null) ? costs.Select(cost => cost.Clone()).ToList() : null;
			newOutfitItemConfigData.restrictions = (restrictions != null) ? restrictions.Select(res => res.Clone()).ToList() : null;
			// Cloned with no null check, so itemProperty must be set before Clone is called.
			newOutfitItemConfigData.itemProperty = itemProperty.Clone();
			return newOutfitItemConfigData;
		}


		/// <summary>
		/// Exact string match against the property's category id; itemProperty must not be null.
		/// </summary>
		public bool IsOfCategory(string categoryId)
		{
			return itemProperty.categoryId == categoryId;
		}

		public bool IsOfTarget(string targetId)
		{
			return itemProperty.target == targetId;
		}

		/// <summary>
		/// True when the given target appears in the property's interfereWithTargets collection.
		/// </summary>
		public bool InterfereWithTarget(string target)
		{
			return itemProperty.interfereWithTargets.Contains(target);
		}
	}
}
