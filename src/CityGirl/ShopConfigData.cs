/*
 * Holds one shop_config row: a name, unlock restrictions and the outfit items placed in the shop,
 * with table name, id and local flag exposed through IConfigData. Clone returns a copy whose two
 * lists hold fresh entries from each element's Clone, and ToLogString prints name, restrictions
 * and items but not the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class ShopConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
		public string name;
        public List<RestrictionData> restrictions;
        public List<ShopItemData> shopOutfitItems;

        public string GetTableName()
        {
            return "shop_config";
        }

        public string GetId()
        {
            return id;
        }

        public bool IsLocal()
        {
            return isLocal;
        }

		public string ToLogString()
		{
			return "{ Shop: \"" + name + "\" restrictions=(" + (restrictions != null ? restrictions.Aggregate(string.Empty,
				(text, next) => text + next.ToString() + " ") : string.Empty) +
                ") shopItems=(" + (shopOutfitItems != null ? shopOutfitItems.Aggregate(string.Empty,
                (text, next) => text + next.ToString() + " ") : string.Empty) +
				") \"}";
		}

        public IConfigData Clone()
        {
            var clone = new ShopConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.name = name;
            clone.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList() : null;
            // Null lists stay null rather than becoming empty.
            clone.shopOutfitItems = shopOutfitItems != null ? shopOutfitItems.Select(item => item.Clone()).ToList() : null;

            return clone;
        }
    }   
}
