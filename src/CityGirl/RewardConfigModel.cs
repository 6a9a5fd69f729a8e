/*
 * Turns a reward config id into a list of granted reward items. It rolls each configured item's
 * percent chance, resolves collectible entries to one concrete collectible, and merges items that
 * are alike. GetReward drives the flow. Each granted collectible item goes through
 * SelectFromCollectibleItems or SelectFromCollectibleSets, and both end in SelectFromItems, a
 * rarity-weighted pick over configs from collectibleConfigModel. One static Random is shared by
 * all instances and serves every roll.
 */
using System;
using TabTale;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    public class RewardConfigModel : ConfigModel<RewardConfigData>
    {
        static Random random = new Random();

        [Inject]
        public CollectibleConfigModel collectibleConfigModel { get; set; }

        public IList<RewardItemData> GetReward(string id)
		{
			var rewardItems = new List<RewardItemData>();

            var reward = _configs.FirstOrDefault(config => config.id == id);
            if (reward == null)
            {
                Logger.LogError(_loggerModule, "GetReward called with illegal id=" + id);
                return rewardItems;
            }
            else if(reward.rewardItems == null || reward.rewardItems.Count() == 0)
            {
                Logger.LogError(_loggerModule, "GetReward, reward contains no items: id=" + id);
                return rewardItems;
            }

            int chance = 0;
            foreach(RewardItemData item in reward.rewardItems)
            {
                // random.Next(1, 101) yields 1 to 100 inclusive, so an item with chance 30 is
                // granted on 30 of 100 rolls. An item with chance 0 is never granted, and one with
                // chance 100 or more always is.
                chance = random.Next(1, 101);

                // The item is granted when the roll does not exceed its chance
                if (chance <= item.chance)
                {
                    if(item.type == "CollectibleItems")
                    {
                        rewardItems.Add(SelectFromCollectibleItems(item.Clone()));
                    }
                    else if(item.type == "CollectibleSets")
                    {
                        rewardItems.Add(SelectFromCollectibleSets(item.Clone()));
                    }
                    else
                    {
                        // Cloning matters because the merge step below overwrites value on the
                        // first item of each group, which would otherwise alter the stored config
                        // item.
                        rewardItems.Add(item.Clone());
                    }
                }
            }

            // Every collectible pick comes back typed "CollectibleItems", so collectible picks are
            // also grouped by their chosen ids.
            var groupedRewards = rewardItems.GroupBy( rewardItem => new { rewardItem.type, ids = (rewardItem.type == "CollectibleItems" && rewardItem.collectibleIds != null) ? string.Join(",", rewardItem.collectibleIds) : null } );
            var returnedRewards = new List<RewardItemData>();
            foreach(var group in groupedRewards)
            {
                // Values of merged items add up, so two granted items of the same non-collectible
                // type worth 50 and 20 become one item worth 70.
                var sum = group.Sum( x => x.value );
                // The first item of each group is reused with the summed value. Collectible picks
                // in a group share the same collectibleIds, so none are lost.
                var newItem = group.First();
                newItem.value = sum;
                returnedRewards.Add(newItem);
            }

            return returnedRewards;
        }

        public RewardItemData SelectFromCollectibleItems(RewardItemData rewardItem)
        {
            if(rewardItem.collectibleIds == null || rewardItem.collectibleIds.Length == 0)
            {
                // With no ids listed, the pick draws from whatever GetItems(null) returns.
                return SelectFromItems(rewardItem, collectibleConfigModel.GetItems(null));
            }
            else
            {
                var items = collectibleConfigModel.GetItems(rewardItem.collectibleIds.ToList());
                return SelectFromItems(rewardItem, items);
            }            
        }

        public RewardItemData SelectFromCollectibleSets(RewardItemData rewardItem)
        {
            if(rewardItem.collectibleIds == null || rewardItem.collectibleIds.Length == 0)
            {
                return SelectFromItems(rewardItem, collectibleConfigModel.GetItems(null));
            }
            else
            {
                // Subtracting 1 turns the 1-based roll into a 0-based index. With three set ids, a
                // roll of 3 picks index 2.
                int setIndex = random.Next(1, (rewardItem.collectibleIds.Length + 1) ) - 1;
                var set = collectibleConfigModel.GetSet(rewardItem.collectibleIds[setIndex] );
                return SelectFromItems(rewardItem, set);
            }
        }

        public RewardItemData SelectFromItems(RewardItemData rewardItem,  List<CollectibleConfigData> items)
        {
            // The clone leaves rewardItem untouched. If items is empty, sum is 0 and Next(1, 1)
            // returns 1, so no item matches and the clone keeps its original type and ids.
            var returnedItem = rewardItem.Clone();
            var sum = items.Sum(config => config.rarity) ;

            int chance = random.Next(1, sum + 1);

            // Each item owns a band as wide as its rarity. For rarities 5, 3 and 2 (sum 10), a
            // roll of 7 passes the first band at 5 and lands in the second at domainSum 8.
            int domainSum = 0;
            foreach(var item in items)
            {
                domainSum += item.rarity;
                if( chance <= domainSum)
                {
                    returnedItem.type = "CollectibleItems";
                    returnedItem.collectibleIds = new string[1];
                    returnedItem.collectibleIds[0] = item.id;
                    break;
                }
            }

            return returnedItem;
        }
    }
}
