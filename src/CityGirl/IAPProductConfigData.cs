/*
 * Describes one product from the in-app purchase config table: its store product id, store,
 * consumable flag, value, currency, description and name. IAPId and IsConsumable give read-only
 * access to two of the public fields. ToLogString prints every field except description. Clone
 * copies each field one by one, and since every field is a string, int or bool, the copy shares
 * nothing that can be changed.
 */
namespace TabTale.CityGirl
{
    [System.Serializable]
    public class IAPProductConfigData : IConfigData
    {
        public string id;
        public bool isLocal;

        public string iapId;
        public int index;
        public string store;
        public bool isConsumable;
        public int value;
        public string currency;
        public string description;
        public string name;

        /// <summary>
        /// Only this property is read-only; the iapId field behind it is public and can still be
        /// written directly.
        /// </summary>
        public string IAPId { get { return iapId; } }

        public bool IsConsumable { get { return isConsumable; } }

        public string GetTableName() { return "iap_product_config"; }
        public string GetId() { return id; }
        public bool IsLocal() { return isLocal; }
        public string ToLogString() { return "{ IAPProductData: [" + index + "] id=\"" + id + "\" name=\"" + name + "\" iap id=\"" + iapId + "\" currency=\"" + currency + "\" value=" + value + "  store=" + store + " isConsumable = " + isConsumable + " }"; }

        public IConfigData Clone()
        {
            IAPProductConfigData newData = new IAPProductConfigData();

            newData.id = this.id;
            newData.isLocal = this.isLocal;

            newData.iapId = this.iapId;
            newData.index = this.index;
            newData.store = this.store;
            newData.isConsumable = this.isConsumable;
            newData.value = this.value;
            newData.currency = this.currency;
            newData.description = this.description;
            newData.name = this.name;

            return newData;
        }
        
    }
}
