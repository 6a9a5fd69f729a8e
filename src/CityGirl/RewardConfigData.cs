/*
 * Holds one reward_config row, an id and a list of reward items, with the table name, id and local
 * flag exposed through IConfigData. Clone gives a copy with its own item list, and MultiplyReward
 * scales item values in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TabTale.CityGirl
{
    [Serializable]
    public class RewardConfigData : IConfigData
    {
        public string id = string.Empty;
        public bool isLocal = false;
        public int index = 0;
        public int pendingId = 0;
        public List<RewardItemData> rewardItems = new List<RewardItemData>();

        public string GetTableName()
        {
            return "reward_config";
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
            return "{ Reward: [" + index + "] \"" + id + "\": [" + (rewardItems != null ? rewardItems.Aggregate(string.Empty,
                (text, next) => (text + next.ToLogString()) + ", ") : "no items\n" )+ "]";
        }

        public IConfigData Clone()
        {
            var clone = new RewardConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.index = index;
            clone.pendingId = pendingId;
            // Each item is replaced by the result of its own Clone; a null list stays null.
            clone.rewardItems = rewardItems != null ? rewardItems.Select(item => item.Clone()).ToList() : null;

            return clone;
        }

        public void MultiplyReward(float factor)
        {
            foreach(var reward in rewardItems)
            {
                // The cast truncates toward zero: value 15 with factor 1.5 gives 22.5 and becomes
                // 22.
                reward.value = (int)(reward.value * factor);
            }
        }
    }   
}
