/*
 * Serializable configuration record for one collectible, read through IConfigData from the
 * "collectible_config" table. It holds the id, local flag, display text, index, the id and name of
 * the set the collectible belongs to, and a rarity value.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class CollectibleConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public string text;
        public int index;
        public string setId;
        public string setName;
        public int rarity;

        /// <summary>
        ///     Zero-args constructor for JSON de-serialization.
        /// </summary>
        public CollectibleConfigData()
        {
            // 4 jsonutility
        }

        public string GetTableName()
        {
            return "collectible_config";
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
            // Rarity is printed with a percent sign, so a rarity of 15 logs as "rarity=15%".
            return "{ Collectible: [" + index + "] \"" + text + "\" (id=\"" + id + "\") set=\"" + setName + "\" (id=" + setId + ") rarity=" + rarity + "%}";
        }

        public IConfigData Clone()
        {
            // Every field is a string or a value type, so this field-by-field copy shares no
            // mutable state with the original.
            var data = new CollectibleConfigData();
            data.id = id;
            data.isLocal = isLocal;
            data.text = text;
            data.index = index;
            data.setId = setId;
            data.setName = setName;
            data.rarity = rarity;
            return data;
        }
    }
}
