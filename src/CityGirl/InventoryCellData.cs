/*
 * Plain holder that bundles one inventory item with the visiting, borrowing and ownership flags
 * and the extra text that together decide how its cell is shown.
 */
namespace TabTale.CityGirl
{
    public class InventoryCellData
    {
        public InventoryItemData itemData;

        public bool isVisiting;
        public bool canBorrow;
        public bool isMyItem;
        public string extraInfo;
        
        public InventoryCellData(InventoryItemData itemData, bool isVisiting, bool canBorrow, bool isMyItem, string extraInfo)
        {
            this.itemData = itemData;
            this.isVisiting = isVisiting;
            this.canBorrow = canBorrow;
            this.isMyItem = isMyItem;
            this.extraInfo = extraInfo;
        }
    }
}
