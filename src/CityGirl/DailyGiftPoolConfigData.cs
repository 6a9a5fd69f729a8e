/*
 * Holds one entry of the daily gift pool. level chooses the pool, either a player level or 1000
 * plus a day index for special day items. index orders special items, weight sets the odds in
 * weighted draws, and rows of type "DressItem" name an inventory item through itemId.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class DailyGiftPoolConfigData : IConfigData
    {
        public string id = string.Empty;
        public int index;
        public bool isLocal;
        public int level;
        public string type = string.Empty;
        public string value = string.Empty;
        public string itemId = string.Empty;
        /// <summary>
        /// GetRandomRewardsForADay uses this as a relative chance. GetFakeRandomDressItemsForLevel
        /// takes non-dress filler rows in ascending weight order.
        /// </summary>
        public int weight;

        public DailyGiftPoolConfigData()
        {
        }

        public string GetTableName()
        {
            return "daily_gift_pool_config";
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
            return "{ DailyGiftPoolConfig: " + "\"[" + id + "]\"" + " level=\""+level+"\"" + " index=" + index + "\"" + " type=" + type + "\"" + " type=" + type + "\"" + " value=" + value + "\"" + " itemId=" + itemId + "\"" + " weight=" + weight + "}";
        }

        public IConfigData Clone()
        {
            // Copies every field. The model's pickers return the stored rows themselves, not
            // clones.
            var clone = new DailyGiftPoolConfigData();
            clone.index = index;
            clone.id = id;
            clone.isLocal = isLocal;
            clone.level = level;
            clone.type = type;
            clone.value = value;
            clone.itemId = itemId;
            clone.weight = weight;
            return clone;
        }
    }
}
