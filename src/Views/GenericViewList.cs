using System;
using System.Collections.Generic;
using TabTale.AssetManagement;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TabTale
{
    /// <summary>
    /// A list view with one item view per data entry, each made from the item prefab (the first one
    /// from prefabDataFirst, when it has a prefab) under this object. Item views that are
    /// IGenericListData&lt;TItemData&gt; get their entry's data; views that are
    /// IIdentifiable&lt;TDataId&gt; can be found and removed by id. CyclicGenericViewList has the same
    /// members, for long lists.
    /// </summary>
    public class GenericViewList<TItemView, TItemData, TDataId> : MonoBehaviour where TItemView : class
    {
        [Header("Components")]
        public PrefabData prefabDataFirst = new PrefabData();
        [Header("Components")]
        public PrefabData prefabData = new PrefabData();

        public List<GameObject> gameObjectList = new List<GameObject>();

        protected IAssetManager _assetManager;

        protected readonly List<TItemView> _itemList = new List<TItemView>();

        public Action<TItemView> ItemAddedAction = (TItemView t) => { };
        public Action<TItemView> ItemRemovedAction = (TItemView t) => { };

        public List<TItemView> ItemList
        {
            get { return _itemList; }
        }

        protected virtual void Awake()
        {
            LoadPrefab(prefabDataFirst);
            LoadPrefab(prefabData);
            FillListWithExistingGameObjects();
        }

        /// <summary>
        /// Views placed in gameObjectList beforehand count as items.
        /// </summary>
        private void FillListWithExistingGameObjects()
        {
            if (_itemList.Count != 0)
            {
                return;
            }
            foreach (var itemGo in gameObjectList)
            {
                var itemView = itemGo != null ? itemGo.GetComponent<TItemView>() : null;
                if (itemView == null)
                {
                    continue;
                }
                _itemList.Add(itemView);
                OnItemAdded(itemView, itemGo);
            }
        }

        private void LoadPrefab(PrefabData data)
        {
            if (data != null && data.itemPrefab == null && !string.IsNullOrEmpty(data.itemPrefabPath))
            {
                data.itemPrefab = Load(data.itemPrefabPath);
            }
        }

        public void LoadPrefab(string prefabPath)
        {
            if (prefabPath == prefabData.itemPrefabPath && prefabData.itemPrefab != null)
            {
                return;
            }
            prefabData.itemPrefabPath = prefabPath;
            prefabData.itemPrefab = Load(prefabPath);
        }

        private GameObject Load(string prefabPath)
        {
            if (_assetManager == null && GameApplication.Instance != null)
            {
                _assetManager = GameApplication.Instance.AssetManager;
            }
            var prefab = _assetManager != null ? _assetManager.GetResource<GameObject>(prefabPath) : Resources.Load<GameObject>(prefabPath);
            if (prefab == null)
            {
                Logger.LogError("GenericViewList", "LoadPrefab cannot find prefab " + prefabPath);
            }
            return prefab;
        }

        protected GameObject AddItemGo()
        {
            var prefab = _itemList.Count == 0 && prefabDataFirst.itemPrefab != null ? prefabDataFirst.itemPrefab : prefabData.itemPrefab;
            if (prefab == null)
            {
                Logger.LogError("GenericViewList", "AddItemGo missing prefab");
                return null;
            }
            return Object.Instantiate(prefab);
        }

        /// <summary>
        /// A new item view at the end; null if the prefab is missing or has no TItemView.
        /// </summary>
        public TItemView AddItem()
        {
            GameObject itemGo = AddItemGo();
            if (itemGo == null)
            {
                return null;
            }
            itemGo.transform.SetParent(transform, false);

            var itemView = itemGo.GetComponent<TItemView>();
            if (itemView == null)
            {
                Logger.LogError("GenericViewList", "AddItem " + itemGo + " missing component " + typeof(TItemView));
                Object.Destroy(itemGo);
                return null;
            }

            _itemList.Add(itemView);
            gameObjectList.Add(itemGo);
            OnItemAdded(itemView, itemGo);
            return itemView;
        }

        public TItemView AddItem(TItemData data)
        {
            TItemView itemView = AddItem();
            if (itemView != null)
            {
                SetItemData(data, itemView);
            }
            return itemView;
        }

        public void AddItems(List<TItemData> dataList)
        {
            foreach (var data in dataList)
            {
                AddItem(data);
            }
            OnFinishedAddingItems();
        }

        public void SetItems(List<TItemData> dataList)
        {
            Reset();
            AddItems(dataList);
        }

        /// <summary>
        /// Shows the entries, giving the item views there are new data, adding views for the rest
        /// and removing views left over; false, with nothing changed, for no data.
        /// </summary>
        public bool SetItemsData(List<TItemData> dataList)
        {
            if (dataList == null)
            {
                return false;
            }
            for (int i = 0; i < dataList.Count && i < _itemList.Count; ++i)
            {
                SetItemData(dataList[i], _itemList[i]);
            }
            for (int i = _itemList.Count; i < dataList.Count; ++i)
            {
                AddItem(dataList[i]);
            }
            while (_itemList.Count > dataList.Count)
            {
                RemoveItemAt(_itemList.Count - 1);
            }
            OnFinishedAddingItems();
            return true;
        }

        protected virtual void OnItemAdded(TItemView itemView, GameObject itemGo)
        {
            ItemAddedAction(itemView);
        }

        protected virtual void OnItemRemoved(TItemView itemView, GameObject itemGo)
        {
            ItemRemovedAction(itemView);
        }

        /// <summary>
        /// After AddItems has added its entries.
        /// </summary>
        protected virtual void OnFinishedAddingItems()
        {
        }

        private static void SetItemData(TItemData data, TItemView item)
        {
            var listData = item as IGenericListData<TItemData>;
            if (listData != null)
            {
                listData.SetData(data);
            }
        }

        /// <summary>
        /// The index of the item view of the id; -1 if none.
        /// </summary>
        public int GetItemIndexById(TDataId id)
        {
            for (int i = 0; i < _itemList.Count; ++i)
            {
                var identifiable = _itemList[i] as IIdentifiable<TDataId>;
                if (identifiable != null && Equals(identifiable.GetId(), id))
                {
                    return i;
                }
            }
            return -1;
        }

        public TItemView GetItemById(TDataId id)
        {
            int index = GetItemIndexById(id);
            return index != -1 ? _itemList[index] : null;
        }

        /// <summary>
        /// Removes the item view of the id from the list; its object is destroyed too unless
        /// removeGo is false (then it is the caller's).
        /// </summary>
        public void RemoveItemById(TDataId id, bool removeGo = true)
        {
            RemoveItemAt(GetItemIndexById(id), removeGo);
        }

        public void RemoveItemAt(int index, bool removeGo = true)
        {
            if (index >= _itemList.Count || index < 0)
            {
                return;
            }
            var itemView = _itemList[index];
            var itemGo = gameObjectList[index];
            OnItemRemoved(itemView, itemGo);
            _itemList.RemoveAt(index);
            gameObjectList.RemoveAt(index);
            if (removeGo && itemGo != null)
            {
                Destroy(itemGo);
            }
        }

        /// <summary>
        /// Removes every item, last first.
        /// </summary>
        public virtual void Reset()
        {
            for (int i = _itemList.Count - 1; i >= 0; --i)
            {
                RemoveItemAt(i);
            }
        }

        protected virtual void OnDestroy()
        {
            Reset();
            ItemAddedAction = t => { };
            ItemRemovedAction = t => { };
        }
    }
}
