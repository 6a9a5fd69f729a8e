using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
    /// <summary>
    /// A list whose items are toggles of which one at most is selected: selecting an item (by its
    /// toggle or by SelectItemByIndex) unselects the one selected before. Each item's toggle is the
    /// first Toggle in its object.
    /// </summary>
    public class ToggleViewList<TItemView, TItemData, TDataId> : GenericViewList<TItemView, TItemData, TDataId> where TItemView : class
    {
        private int _selectedIndex = -1;
        private bool _setting;

        public event Action<TItemView> ToggleSelectedEvent = v => { };
        public event Action<TItemView> ToggleUnSelectedEvent = v => { };

        /// <summary>
        /// AddItems (or SetItems) has added its entries.
        /// </summary>
        public event Action FinishedAddingItemsEvent = () => { };

        /// <summary>
        /// Whether a tap on the selected item's toggle may switch it off; when false, it stays
        /// selected until another item is picked.
        /// </summary>
        public bool AllowSwitchOff { get; set; } = true;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        /// <summary>
        /// The selected item; null if none is.
        /// </summary>
        public TItemView SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < _itemList.Count ? _itemList[_selectedIndex] : null; }
        }

        /// <summary>
        /// Selects the item at the index, raising the selection events only if notify is true.
        /// </summary>
        public void SelectItemByIndex(int index, bool notify = true)
        {
            if (index < 0 || index >= _itemList.Count)
            {
                return;
            }
            Select(index, notify);
        }

        /// <summary>
        /// Selects the item of the id, raising the selection events only if notify is true.
        /// </summary>
        public void SelectItemById(TDataId id, bool notify)
        {
            int index = GetItemIndexById(id);
            if (index != -1)
            {
                Select(index, notify);
            }
        }

        /// <summary>
        /// Replaces the items, then selects the one of the id, raising the selection events only if
        /// notify is true.
        /// </summary>
        public void SetItems(List<TItemData> dataList, TDataId selectedId, bool notify)
        {
            SetItems(dataList);
            SelectItemById(selectedId, notify);
        }

        /// <summary>
        /// Unselects the selected item, with no events.
        /// </summary>
        public void ResetSelected()
        {
            if (_selectedIndex < 0)
            {
                return;
            }
            int previous = _selectedIndex;
            _selectedIndex = -1;
            _setting = true;
            try
            {
                SetToggle(gameObjectList[previous], false);
            }
            finally
            {
                _setting = false;
            }
        }

        protected override void OnFinishedAddingItems()
        {
            base.OnFinishedAddingItems();
            FinishedAddingItemsEvent();
        }

        protected override void OnItemAdded(TItemView itemView, GameObject itemGo)
        {
            base.OnItemAdded(itemView, itemGo);
            WatchToggle(itemGo, on => OnItemToggled(itemView, on));
        }

        protected override void OnItemRemoved(TItemView itemView, GameObject itemGo)
        {
            int index = _itemList.IndexOf(itemView);
            if (index == _selectedIndex)
            {
                _selectedIndex = -1;
            }
            else if (index >= 0 && index < _selectedIndex)
            {
                _selectedIndex--;
            }
            UnwatchToggle(itemGo);
            base.OnItemRemoved(itemView, itemGo);
        }

        public override void Reset()
        {
            base.Reset();
            _selectedIndex = -1;
        }

        /// <summary>
        /// Calls onChange with the item toggle's new state whenever the player changes it.
        /// </summary>
        protected virtual void WatchToggle(GameObject itemGo, Action<bool> onChange)
        {
            var toggle = itemGo != null ? itemGo.GetComponentInChildren<Toggle>() : null;
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(on => onChange(on));
            }
        }

        protected virtual void UnwatchToggle(GameObject itemGo)
        {
            var toggle = itemGo != null ? itemGo.GetComponentInChildren<Toggle>() : null;
            if (toggle != null)
            {
                toggle.onValueChanged.RemoveAllListeners();
            }
        }

        protected virtual void SetToggle(GameObject itemGo, bool on)
        {
            var toggle = itemGo != null ? itemGo.GetComponentInChildren<Toggle>() : null;
            if (toggle != null)
            {
                toggle.isOn = on;
            }
        }

        private void OnItemToggled(TItemView itemView, bool on)
        {
            if (_setting)
            {
                return;
            }
            int index = _itemList.IndexOf(itemView);
            if (on)
            {
                Select(index, true);
            }
            else if (index == _selectedIndex && !AllowSwitchOff)
            {
                _setting = true;
                try
                {
                    SetToggle(gameObjectList[index], true);
                }
                finally
                {
                    _setting = false;
                }
            }
            else if (index == _selectedIndex)
            {
                _selectedIndex = -1;
                ToggleUnSelectedEvent(itemView);
            }
        }

        private void Select(int index, bool notify)
        {
            if (index == _selectedIndex)
            {
                return;
            }
            int previous = _selectedIndex;
            _selectedIndex = index;
            _setting = true;
            try
            {
                if (previous >= 0 && previous < gameObjectList.Count)
                {
                    SetToggle(gameObjectList[previous], false);
                }
                SetToggle(gameObjectList[index], true);
            }
            finally
            {
                _setting = false;
            }
            if (!notify)
            {
                return;
            }
            if (previous >= 0 && previous < _itemList.Count)
            {
                ToggleUnSelectedEvent(_itemList[previous]);
            }
            ToggleSelectedEvent(_itemList[index]);
        }
    }
}
