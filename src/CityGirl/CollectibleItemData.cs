/*
 * Serializable pair of a collectible id and a quantity, with a log form such as "[gem=3]" and a
 * field-by-field copy.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public class CollectibleItemData
    {
        /// <summary>
        /// The id starts empty rather than null, so an unset item logs as "[=0]".
        /// </summary>
        public string id = String.Empty;
        public int quantity;

        /// <summary>
        ///     Zero-args constructor for JSON de-serialization.
        /// </summary>
        public CollectibleItemData()
        {
            // 4 jsonutility
        }

        public string ToLogString()
        {
            return "[" + id + "=" + quantity + "]";
        }

        public CollectibleItemData Clone()
        {
            var clone = new CollectibleItemData();
            clone.id = id;
            clone.quantity = quantity;
            return clone;
        }
    }
}
