/*
 * Specialises a toggle list of inventory item views by relaying each cell's events through the
 * list. As each view is added or removed, its removal, refresh-request and expand-toggle events
 * are wired to or unwired from the list's own events, so outside code subscribes once to the list
 * rather than to every cell. After all items have been added, the layout element's minimum height
 * is raised by half the height of the first item. The original height is remembered the first
 * time, so refilling the list doesn't keep growing it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class InventoryItemList : ToggleViewList<InventoryItemView, InventoryCellData, string>
    {
        protected override void OnItemAdded(InventoryItemView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            itemView.itemRemovedEvent += itemRemovedEvent;
            itemView.refreshDataRequestEvent += refreshDataRequestEvent;
            itemView.itemExpandedToggleEvent += ItemView_itemExpandedEvent;
        }


        protected override void OnItemRemoved(InventoryItemView itemView, GameObject itemGo)
        {
            base.OnItemRemoved(itemView, itemGo);
            itemView.itemRemovedEvent -= itemRemovedEvent;
            itemView.refreshDataRequestEvent -= refreshDataRequestEvent;
            itemView.itemExpandedToggleEvent -= ItemView_itemExpandedEvent;
        }

        protected override void OnFinishedAddingItems()
        {
            base.OnFinishedAddingItems();
            AddBufferToContentHeight();
        }

        //For the outfit items panel height, adds a buffer
        private void AddBufferToContentHeight()
        {
            // Forces a layout pass so that the heights read below already include the items just
            // added.
            Canvas.ForceUpdateCanvases();
            LayoutElement layoutElement = this.GetComponent<LayoutElement>();
            if (layoutElement != null && _itemList.Count > 0)
            {
                // _savedMinHeight starts at -1, so the rect's height is captured only on the first
                // fill. For example, a saved 800 with a 200-high first item gives a minHeight of
                // 900 on every fill.
                if (_savedMinHeight <= 0)
                {
                    _savedMinHeight = this.transform.GetRectTransform().GetHeight();
                }
                InventoryItemView item = _itemList[0];
                layoutElement.minHeight = _savedMinHeight + item.transform.GetRectTransform().GetHeight() / 2;
            }
        }


        public event System.Action<string> itemRemovedEvent = delegate { };
        public event System.Action<string> refreshDataRequestEvent = delegate { };
        public event System.Action<string, bool> itemExpandedToggleEvent = delegate { };

        /// <summary>
        /// Relays a cell's expand or collapse, with its id, to the list's subscribers.
        /// </summary>
        private void ItemView_itemExpandedEvent(string id, bool toggled)
        {
            itemExpandedToggleEvent(id, toggled);
        }

        private float _savedMinHeight = -1;
    }
}
