/*
 * Picks daily gift rows from the pool in three ways: a day's special items, a set of dress items
 * for a level, or eight weighted random rewards. All three consult the injected
 * InventoryStateModel so dress items the player already has are skipped or replaced. The injected
 * properties must be set before any method runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class DailyGiftPoolConfigModel : ConfigModel<DailyGiftPoolConfigData>
    {
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public DailyBonusConfigModel dailyBonusConfigModel { get; set; }
        
        public List<DailyGiftPoolConfigData> GetSpecialItemsForDay(int dayIndex)
        {
            var itemsToShow = new List<DailyGiftPoolConfigData>();
            // Special day items are stored under level 1000 + dayIndex, so day 3 reads level 1003
            // rows, sorted by index.
            itemsToShow.AddRange(_configs.Where(x => x.level == 1000 + dayIndex).OrderBy(x => x.index));

            var fallBackType = dailyBonusConfigModel.GetDailyBonusFallbackRewardType();
            var fallBackValue = dailyBonusConfigModel.GetDailyBonusFallbackRewardValue();
            foreach (var gift in itemsToShow)
            {
                if (gift.type == "DressItem" && inventoryStateModel.HasItem(gift.itemId))
                {
                    // An owned dress item becomes the fallback reward. This writes to the row
                    // object held in _configs, so the change persists for later callers.
                    gift.type = fallBackType;
                    gift.value = fallBackValue.ToString();
                }
            }
            return itemsToShow;
        }
        
        public List<DailyGiftPoolConfigData> GetFakeRandomDressItemsForLevel(int amount, int level, List<DailyGiftPoolConfigData> alreadyUsedDressItems)
        {
            var items = new List<DailyGiftPoolConfigData>();
            // alreadyUsedDressItems.Contains compares row objects; no Equals override is shown, so
            // that comparison is by reference. Owned items are excluded as well.
            var dressItems = _configs.Where(x => x.type == "DressItem" && x.level == level && !alreadyUsedDressItems.Contains(x) && !inventoryStateModel.HasItem(x.itemId)).ToList();
            var otherItems = _configs.Where(x => x.type != "DressItem" && x.level == level).OrderBy(x=>x.weight).ToList();
            if (dressItems.Count < amount)
            {
                // When too few dress items are left, the lowest-weight non-dress rows fill the
                // gap, unshuffled. For example, amount 4 with 1 dress item appends the 3 lightest
                // others. GetRange throws ArgumentException if fewer other rows exist than are
                // needed.
                dressItems.AddRange(otherItems.GetRange(0, amount - dressItems.Count));
                return dressItems;
            }
            while (items.Count < amount)
            {
                // Random.Range with int bounds excludes the upper bound. A repeated pick is simply
                // redrawn until amount distinct items are collected.
                var item = dressItems[Random.Range(0, dressItems.Count)];
                if (items.Contains(item))
                    continue;
                items.Add(item);
            }
            return items;

        }
        
        public List<DailyGiftPoolConfigData> GetRandomRewardsForADay(int level)
        {
            var rewards = new List<DailyGiftPoolConfigData>();
            // Adds exactly one entry per pass, so the result always has eight entries.
            while (rewards.Count < 8)
            {
                int totalWeight = 0;
                DailyGiftPoolConfigData resultItem = null;
                foreach (var pair in _configs.Where(x => x.level == level))
                {
                    // Only dress items are held unique and unowned. Non-dress rows can appear
                    // several times among the eight.
                    if (pair.type == "DressItem" && (rewards.Contains(pair) || inventoryStateModel.HasItem(pair.itemId)))
                    {//ignore items we already got
                        continue;
                    }

                    int itemWeight = pair.weight;
                    // This is a single-pass weighted pick: each eligible row replaces the current
                    // choice with chance weight divided by the running total. With weights 1 and
                    // 3, the first row is taken (Range(0,1) returns 0), then the second replaces
                    // it when Range(0,4) returns 1 to 3, a 3 in 4 chance.
                    int randomValue = Random.Range(0, totalWeight + itemWeight);
                    if (randomValue >= totalWeight)
                    {
                        resultItem = pair;
                    }
                    totalWeight += itemWeight;
                }
                // If the level has no eligible rows, resultItem stays null and null is added.
                rewards.Add(resultItem);    
            }
            return rewards;
        }
    }
}
