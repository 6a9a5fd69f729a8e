/*
 * Holds one key/value setting from daily_bonus_config. The id names the setting and value holds it
 * as text, which DailyBonusConfigModel parses to int where needed. Clone copies every field.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class DailyBonusConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        /// <summary>
        /// Both strings start empty rather than null, so a row without them can still be read as a
        /// string.
        /// </summary>
        public string type = string.Empty;
        public string value = string.Empty;
        public DailyBonusConfigData()
        {
        }

        public string GetTableName()
        {
            return "daily_bonus_config";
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
            return "{ DailyBonusConfig: " + "\"[" + id + "]\"" + " type=\"" + type + "\" value=" + value + "}";
        }

        public IConfigData Clone()
        {
            var clone = new DailyBonusConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.type = type;
            clone.value = value;
            return clone;
        }
    }
}
