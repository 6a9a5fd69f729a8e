/*
 * Pairs a shop placeholder id with the outfit item shown there, and can print or copy itself.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class ShopItemData
    {
        public string placeholderId;
        public string outfitItemId;

        public override string ToString()
        {
            return "[placeHolderId=" + placeholderId + " outfitItemId=" + outfitItemId + "]";
        }

        /// <summary>
        /// Both fields are strings, so this field copy is fully independent of the original.
        /// </summary>
        public ShopItemData Clone()
        {
            var clone = new ShopItemData();
            clone.placeholderId = placeholderId;
            clone.outfitItemId = outfitItemId;

            return clone;
        }
    }   
}
