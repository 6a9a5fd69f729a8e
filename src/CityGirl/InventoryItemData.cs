/*
 * Holds the saved state of one owned outfit item: its id, use count, level at purchase, last use,
 * owner, expiry and display flag, plus a private link to its outfit config. Constructors build it
 * empty, from an id, from an older state record, from an outfit item or from a config. Equality
 * and hashing go by id alone, so copies made by Clone count as the same item.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class InventoryItemData
    {
        public string id;
        public int useCount;
        public int purchaseAtLevel;
        public string lastUsed = string.Empty;
        public bool usedYesterday;
        
        public string owner = string.Empty;
        public string expiry = string.Empty;
        
        /// <summary>
        /// Not public; only the outfit-item and config constructors, SetConfig and Clone fill it,
        /// so it can be null.
        /// </summary>
        OutfitItemConfigData config;
    
        public bool isDisplayed;

        public InventoryItemData() { }

        public InventoryItemData(string outfitId)
        {
            id = outfitId;
        }

        /// <summary>
        /// Copies five state fields only; owner and expiry stay empty and config stays null until
        /// SetConfig is called.
        /// </summary>
        public InventoryItemData(OutfitStateItemData oldData)
        {
            this.id = oldData.id;
            this.useCount = oldData.useCount;
            this.purchaseAtLevel = oldData.purchaseAtLevel;
            this.lastUsed = oldData.lastUsed;
            this.usedYesterday = oldData.usedYesterday;
        }

        public InventoryItemData(OutfitItemData outfitItem)
        {
            this.id = outfitItem.id;
            this.config = outfitItem.GetConfig();
        }

        public InventoryItemData(OutfitItemConfigData conf, int itemPurchaseAtLevel = 0)
        {
            id = conf.id;
            useCount = 0;
            purchaseAtLevel = itemPurchaseAtLevel;
            lastUsed = string.Empty;
            usedYesterday = false;
            config = conf;
            isDisplayed = false;
        }

        public void SetConfig(OutfitItemConfigData conf)
        {
            this.config = conf;
        }
        
        public OutfitItemConfigData GetConfig()
        {
            return config;
        }

        /// <summary>
        /// Leaves out owner, expiry and isDisplayed, and adds the config text only when a config is
        /// set.
        /// </summary>
        public string ToLogString()
        {
            return "{" +"id=\"" + id + "\"" +
                   " useCount="+ useCount +
                   " purchaseAtLevel="+ purchaseAtLevel +
                   " lastUsed="+ lastUsed +
                   " usedYesterday="+ usedYesterday +
                   (config != null ? " config=" + this.config.ToLogString() : string.Empty) +
                   "}";
        }

        /// <summary>
        /// Two entries with the same id but different counts or owners compare equal, which matches
        /// GetHashCode below.
        /// </summary>
        public override bool Equals(object obj)
        {
            InventoryItemData inventoryObj = obj as InventoryItemData;
            
            if (inventoryObj == null)
            { return false; }

            return inventoryObj.id == this.id;
        }
        
        public override int GetHashCode()
        {
            // Needs a non-null id; an entry built with the empty constructor has none until id is
            // set.
            return this.id.GetHashCode();
        }

        /// <summary>
        /// The config reference is shared with the source, not copied.
        /// </summary>
        public InventoryItemData Clone()
        {
            InventoryItemData obj = new InventoryItemData();
            obj.id = this.id;
            obj.useCount = this.useCount;
            obj.purchaseAtLevel = this.purchaseAtLevel;
            obj.lastUsed = this.lastUsed;
            obj.usedYesterday = this.usedYesterday;
            obj.owner = this.owner;
            obj.expiry = this.expiry;
            obj.config = this.config;
            obj.isDisplayed = this.isDisplayed;
            return obj;
        }
        
        public bool IsOfCategory(string categoryId)
        {
            // Needs a config, so call SetConfig first on entries built without one.
            return config.itemProperty.categoryId == categoryId;
        }

    }
}
