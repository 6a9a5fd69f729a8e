using System;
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

        public void SelectItemByIndex(int index)
        {
            if (index < 0 || index >= _itemList.Count)
            {
                return;
            }
            Select(index);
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
                Select(index);
            }
            else if (index == _selectedIndex)
            {
                _selectedIndex = -1;
                ToggleUnSelectedEvent(itemView);
            }
        }

        private void Select(int index)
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
            if (previous >= 0 && previous < _itemList.Count)
            {
                ToggleUnSelectedEvent(_itemList[previous]);
            }
            ToggleSelectedEvent(_itemList[index]);
        }
    }
}
