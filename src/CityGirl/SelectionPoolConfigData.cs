/*
 * Defines a weighted pool of items and two ways of picking one into selectedItem: a random draw
 * weighted by each item's chance, or the item with the largest chance below a threshold.
 * SelectionPoolItem carries the weight, a value and a data string, and the pool exposes its table
 * identity through IConfigData. Callers run one of the Select methods and then read selectedItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class SelectionPoolItem
    {
        public int index = 0;
        public int chance = 0;
        public int value = 0;
        public string data = string.Empty;

        public SelectionPoolItem Clone()
        {
            SelectionPoolItem clone = new SelectionPoolItem();
            clone.index = this.index;
            clone.chance = this.chance;
            clone.value = this.value;
            clone.data = this.data;

            return clone;
        }

        public override string ToString()
        {
            return "{ [" + index + "] " + chance + "% value=" + value + " data=\"" + data + "\" }";
        }
    }

    [Serializable]
    public class SelectionPoolConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public int index;
        public List<SelectionPoolItem> items = new List<SelectionPoolItem>();
        /// <summary>
        /// Set only by the Select methods; Clone does not copy it, so a copy starts with it null.
        /// </summary>
        public SelectionPoolItem selectedItem;

        public string GetTableName()
        {
            return "selection_pool_config";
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
            var result = "{ SelectionPool: [" + index + "] id=" + id +
                "\nitems:" + (items != null ? items.Aggregate(string.Empty,
                    (text, next) => text + next + ",") : "no items") +
                " }";
            return result;
        }

        public IConfigData Clone()
        {
            var clone = new SelectionPoolConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.index = index;
            clone.items = items.Select(item => item.Clone()).ToList();

            return clone;
        }

        public void SelectItemByProbability()
        {
            int maxChance = items.Sum(item => item.chance);
            // Unity's integer Range excludes the max, so selection runs from 1 to the sum.
            // Example: chances 20, 30, 50 and a draw of 35 pass 20, then reach 50, so the second
            // item is picked. With a zero sum no item is reached and selectedItem keeps its
            // previous value.
            int selection = UnityEngine.Random.Range(1, maxChance + 1);
            int total = 0;
            foreach (var item in items)
            {
                total += item.chance;
                if (selection <= total)
                {
                    selectedItem = item;
                    break;
                }
            }
        }

        public void SelectItemByPassedThreshold(int value)
        {
            // Example: chances 10, 40, 70 and value 50 leave 10 and 40, so the 40 item is chosen;
            // ties go to the first in list order, and a value no higher than every chance selects
            // null.
            var possible = items.Where(item => item.chance < value).ToList();
            if (possible.Count() == 0)
            {
                selectedItem = null;
                return;
            }
            var selectedChance = possible.Max(item => item.chance);
            selectedItem = possible.FirstOrDefault(item => item.chance == selectedChance);
        }
    }
}
