/*
 * Serializable inventory state holding the current item list, plus an obsolete list that the
 * inventory model converts into the new list on load. It supplies the state name under which it is
 * stored, a log string and a deep copy. It also lists the asset paths and asset names read from
 * each item's attached config.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TabTale;

namespace TabTale.CityGirl
{
    [Serializable]
    public class InventoryStateData : IStateData
    {
        /// <summary>
        /// Only read when converting data saved in the old format.
        /// </summary>
        [Obsolete]
        public List<OutfitStateItemData> inventoryItems;
        public List<InventoryItemData> items;

        public static string StateName = "inventoryState";

        public string GetStateName() {
            return StateName;
        }

        public string ToLogString() {
            return (items == null ? " no items" : items.Aggregate(" ", (text, next) => text + (next.ToLogString() + "\n") )) + "}";
        }

        /// <summary>
        /// Both lists are cloned item by item, and a list that is null stays null in the copy.
        /// </summary>
        public IStateData Clone() {
            var clone = new InventoryStateData();
            if (inventoryItems != null) {
                clone.inventoryItems = inventoryItems.Select(item => item.Clone()).ToList();
            }
            if (items != null) {
                clone.items = items.Select(item => item.Clone()).ToList();
            }
            return clone;
        }

        /// <summary>
        /// Skips null items, items without a config and empty asset strings, while GetAssetNames
        /// does no such filtering.
        /// </summary>
        public IEnumerable<string> GetItemPaths() {
            return 
                items.Where(i => i != null)
                .Where(i => i.GetConfig() != null)
                .Select(item => item.GetConfig().itemProperty.asset)
                .Where(s => !s.IsNullOrEmpty());
        }

        public IEnumerable<Tuple<string, Type>> GetAssetNames() {
            return items.Select(item => item.GetConfig().itemProperty.GetAssetNames())
                .SelectMany(l => l);
        }
    }
}
