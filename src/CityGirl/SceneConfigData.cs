/*
 * Holds one scene_config row: identity and ordering (index, subIndex), display name, optional shop
 * link, map visibility, unlock restrictions, a default NPC id and a downloadAtLevel value. It
 * exposes table name, id and local flag through IConfigData, and Clone returns a copy whose
 * restriction list holds fresh RestrictionData entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class SceneConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public int index;
        public int subIndex;
        public string name;
        public string shopId;
        public bool isOnMap;
        public List<RestrictionData> restrictions;
        public string defaultNpc;
        public int downloadAtLevel;
        public string GetTableName()
        {
            return "scene_config";
        }

        public string GetId()
        {
            return id;
        }

        public bool IsLocal()
        {
            return isLocal;
        }

        /// <summary>
        /// True when shopId is not caught by the IsNullOrEmpty extension check, so any scene
        /// carrying a shop id counts as a shop.
        /// </summary>
        public bool IsShop()
        {
            return !shopId.IsNullOrEmpty();
        }

        public string ToLogString()
        {
            return "{ Scene: [" + index + "] id=\"" + id +
                "\" name=\"" + name + "\" subIndex=" + subIndex + "shopId: " + shopId +
                " isOnMap: " + isOnMap + "restrictions=(" + (restrictions != null ? restrictions.Aggregate(string.Empty,
                (text, next) => text + next.ToString() + " ") : string.Empty) +
                ") defaultNpc=" + defaultNpc + " downloadAtLevel=" + downloadAtLevel + " }";
        }

        public IConfigData Clone()
        {
            var clone = new SceneConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.index = index;
            clone.name = name;
            clone.subIndex = subIndex;
            clone.shopId = shopId;
            clone.isOnMap = isOnMap;
            // Restrictions are cloned entry by entry, so edits to the copy's list or its entries
            // leave the original untouched; null stays null.
            clone.restrictions = restrictions != null ? restrictions.Select(res => res.Clone()).ToList() : null;
            clone.defaultNpc = defaultNpc;
            clone.downloadAtLevel = downloadAtLevel;

            return clone;
        }
    }   
}
