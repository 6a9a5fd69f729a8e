/*
 * Shows a large data set in a Unity ScrollRect as a recycling vertical list. It keeps every entry
 * in _dataList but creates only enough item views to cover the viewport plus a buffer, then
 * rebinds those views to other entries as the user scrolls. AddItems appends data and starts a
 * coroutine that adds views one frame apart until one falls outside the range, measures the item
 * height, sizes the scroll content for the whole data set and turns off the ContentSizeFitter and
 * parent layout group. On each scroll event, UpdateVisibleList queues the views that left the
 * range. CycleDown or CycleUp then moves those views to the other end, rebinds them and shifts
 * this transform by one item height, tracking that shift in _innerListOffset and the first bound
 * entry in _dataOffset. Reset undoes the shift and re-enables the layout components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale.AssetManagement;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TabTale
{
    public abstract class CyclicGenericViewList<TItemView, TItemData, TDataId> : MonoBehaviour where TItemView : class, IIdentifiable<TDataId> where TItemData : IIdentifiable<TDataId>
    {
        /// <summary>
        /// Prefab used only for the first view created while the list is empty; when it has no
        /// prefab, prefabData is used for every view.
        /// </summary>
        [Header("Components")]
        public PrefabData prefabDataFirst;
        [Header("Components")]
        public PrefabData prefabData;

        public ScrollRect scrollRect;
        public VerticalLayoutGroup parentVerticalLayout;

        /// <summary>
        /// Item objects, kept index-aligned with _itemList; entries assigned before Awake are
        /// adopted as views by FillListWithExistingGameObjects.
        /// </summary>
        public List<GameObject> gameObjectList = new List<GameObject>();

        protected IAssetManager _assetManager;

        /// <summary>
        /// Views in creation order; index i here always matches gameObjectList[i] because additions
        /// and removals touch both lists together.
        /// </summary>
        private readonly List<TItemView> _itemList = new List<TItemView>();

        /// <summary>
        /// Objects that the last UpdateVisibleList pass found inside the range; only objects in
        /// here can be queued for recycling.
        /// </summary>
        private readonly List<GameObject> visibleObjects = new List<GameObject>();

        /// <summary>
        /// Default no-op delegates, so OnItemAdded and OnItemRemoved can invoke them without a null
        /// check until OnDestroy clears them.
        /// </summary>
        public Action<TItemView> ItemAddedAction = (TItemView t) => { };
        public Action<TItemView> ItemRemovedAction = (TItemView t) => { };

        private Vector2 _lastScrollPos;
        private readonly List<TItemData> _dataList = new List<TItemData>();
        /// <summary>
        /// Index in _dataList of the entry bound to the first view; CycleDown raises it and CycleUp
        /// lowers it, so views always show a contiguous slice.
        /// </summary>
        private int _dataOffset = 0;
        private float _heightOfItem;
        private float _firstItemTopSpacing;

        private readonly List<GameObject> toRemoveFromTop = new List<GameObject>();
        private readonly List<GameObject> toRemoveFromBottom = new List<GameObject>();
        private float _totalHeight;
        /// <summary>
        /// Total y shift applied to this transform by cycling; CheckItemPosition adds it back, and
        /// Reset subtracts it to restore the start position.
        /// </summary>
        private float _innerListOffset = 0;
        private ScrollDir _scrollDir = ScrollDir.Idle;

        public enum ScrollDir
        {
            Up,
            Down,
            Idle,
        }

        public enum ItemPositionCheckResult
        {
            RemoveFromTop,
            RemoveFromBottom,
            Visible,
        }

        private Rect ScrollVisibleArea {
            get { return scrollRect.transform.GetRectTransform().rect; }
        }

        public struct RecycalableGameObject
        {
            private bool me;
        }

        /// <summary>
        /// Returns before anything is set up or subscribed when no GameApplication exists, so such
        /// a list never reacts to scrolling.
        /// </summary>
        protected virtual void Awake()
        {
            if (GameApplication.Instance == null)
                return;
            _assetManager = GameApplication.Instance.AssetManager;

            LoadPrefab(prefabDataFirst);
            LoadPrefab(prefabData);
            
            FillListWithExistingGameObjects();

            if (scrollRect == null)
            {
                scrollRect = GetComponentInParent<ScrollRect>();
            }

            if (scrollRect != null)
            {
                scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            }
        }

        /// <summary>
        /// Compares the item's top edge (even) and bottom edge (odd), moved into the scroll rect's
        /// frame by the content offset and _innerListOffset, with a band widened by bufferCount
        /// item heights on each side. Example: item height 100 and buffer 2 give extra 200; with
        /// the scroll rect's top at 0 and height 500, up is 200 and down is -700, so an item whose
        /// bottom edge lies at 250 is RemoveFromTop.
        /// </summary>
        private ItemPositionCheckResult CheckItemPosition(int index, int bufferCount)
        {
            var rTransform = gameObjectList[index].transform.GetRectTransform();
            float extra = _heightOfItem * bufferCount;

            var scrollRectTransform = scrollRect.transform.GetRectTransform();
            float even = scrollRect.content.offsetMax.y + rTransform.offsetMax.y + _innerListOffset; // half visible
            float odd = scrollRect.content.offsetMax.y + rTransform.offsetMin.y + _innerListOffset; // half invisible
            float up = scrollRectTransform.offsetMax.y + extra;
            float down = scrollRectTransform.offsetMax.y - scrollRectTransform.GetHeight() - extra;
            if (odd > up)
                return ItemPositionCheckResult.RemoveFromTop; // going up
            else if (even < down)
                return ItemPositionCheckResult.RemoveFromBottom; // going down
            return ItemPositionCheckResult.Visible;
        }

        /// <summary>
        /// Returns true only when every object is inside the range. An object is queued in
        /// toRemoveFromTop or toRemoveFromBottom only on the pass where it leaves visibleObjects,
        /// and a duplicate is never queued twice.
        /// </summary>
        private bool UpdateVisibleList(int bufferCount = 2)
        {
            bool result = true;
            for (int index = 0; index < gameObjectList.Count; ++index)
            {
                var checkResult = CheckItemPosition(index, bufferCount);
                var go = gameObjectList[index];
                bool inList = visibleObjects.Contains(go);
                
                bool shouldBeVisible = checkResult == ItemPositionCheckResult.Visible;
                result &= shouldBeVisible;

                if (!shouldBeVisible && inList != false)
                {
                    visibleObjects.Remove(go);
                    
                    switch (checkResult)
                    {
                        case ItemPositionCheckResult.RemoveFromTop:
                            if(!toRemoveFromTop.Contains(go))
                                toRemoveFromTop.Add(go);
                            break;
                        case ItemPositionCheckResult.RemoveFromBottom:
                            if (!toRemoveFromBottom.Contains(go))
                                toRemoveFromBottom.Add(go);
                            break;
                    }
                }
                else if (shouldBeVisible && inList != true)
                {
                    visibleObjects.Add(go);
                }
            }
            return result;
        }

        private void Update()
        {
        }

        private void OnScrollValueChanged(Vector2 value)
        {
            // A normalized y of 0 or 1 means the view sits at an end, so direction is reset and no
            // cycling happens there.
            if (value.y <= 0 || value.y >= 1)
            {
                _scrollDir = ScrollDir.Idle;
                return;
            }

            // The first reading only records a baseline, because a direction needs two positions
            // to compare.
            if (_lastScrollPos.y == 0)
            {
                _lastScrollPos = value;
                _scrollDir = ScrollDir.Idle;
                return;
            }

            // A falling normalized y means the view is moving toward the bottom of the list.
            if (_lastScrollPos.y > value.y)
            {
                _scrollDir = ScrollDir.Down;
            }
            else
            {
                _scrollDir = ScrollDir.Up;
            }
            _lastScrollPos = value;
            CycleItems();
        }

        /// <summary>
        /// Recycles only when some view has left the range; queued objects from the opposite
        /// direction stay queued for a later pass.
        /// </summary>
        private void CycleItems()
        {
            if (_scrollDir == ScrollDir.Idle)
                return;

            var result = UpdateVisibleList();
            if (!result)
            {
                if (_scrollDir == ScrollDir.Down)
                {
                    CycleDown();
                }
                else
                {
                    CycleUp();
                }
            }
        }

        /// <summary>
        /// Each object that left the top gets the entry right after the last bound one: with 10
        /// objects and _dataOffset 0 that is entry 10. The object then becomes the last sibling,
        /// and this transform moves down one item height. Once the data end is reached, queued
        /// objects are left as they are, and both queues are cleared in any case.
        /// </summary>
        private void CycleDown()
        {
            for (int i = 0; i < toRemoveFromTop.Count; i++)
            {
                int dataIndex = gameObjectList.Count + _dataOffset;
                if (dataIndex < _dataList.Count)
                {
                    var go = toRemoveFromTop[i];
                    SetItemData(_dataList[dataIndex], go);
                    go.transform.SetAsLastSibling();
                    var pos = transform.localPosition;
                    pos.y -= _heightOfItem;
                    _innerListOffset -= _heightOfItem;
                    transform.localPosition = pos;
                    _dataOffset++;
                }
            }

            toRemoveFromTop.Clear();
            toRemoveFromBottom.Clear();
        }

        /// <summary>
        /// Mirror of CycleDown: each object that left the bottom is reactivated, because
        /// RemoveItemData may have hidden it, and bound to the entry before the first one. It then
        /// becomes the first sibling and the transform moves up one item height. Only the bottom
        /// queue is cleared here.
        /// </summary>
        private void CycleUp()
        {
            for (int i = 0; i < toRemoveFromBottom.Count; ++i)
            {
                if (_dataOffset > 0)
                {
                    var go = toRemoveFromBottom[i];
                    --_dataOffset;
                    go.SetActive(true);
                    SetItemData(_dataList[_dataOffset], go);
                    toRemoveFromBottom[i].transform.SetAsFirstSibling();
                    var pos = transform.localPosition;
                    pos.y += _heightOfItem;
                    _innerListOffset += _heightOfItem;
                    transform.localPosition = pos;
                }
            }

            toRemoveFromBottom.Clear();
        }


        /// <summary>
        /// Finds the TItemView on the object and forwards to the static overload, which binds only
        /// views implementing IGenericListData.
        /// </summary>
        private void SetItemData(TItemData data, GameObject obj)
        {
            SetItemData(data, obj.GetComponentOrInterface<TItemView>());
        }

        /// <summary>
        /// Runs only while _itemList is empty, so views are never registered twice; each adopted
        /// object raises ItemAddedAction.
        /// </summary>
        private void FillListWithExistingGameObjects()
        {
            if (_itemList.Count == 0)
            {
                for (int index = 0; index < gameObjectList.Count; ++index)
                {
                    var itemView = gameObjectList[index].GetComponentOrInterface<TItemView>();
                    _itemList.Add(itemView);
                    OnItemAdded(itemView, gameObjectList[index]);
                }
            }
        }

        public List<TItemView> ItemList {
            get {
                return _itemList;
            }
        }

        private void LoadPrefab(PrefabData prefabData)
        {
            // Loads by path only when no prefab is assigned and a path is set; a failed lookup is
            // logged and leaves the prefab null.
            if (prefabData.itemPrefab == null && prefabData.itemPrefabPath != string.Empty)
            {
                prefabData.itemPrefab = _assetManager.GetResource<GameObject>(prefabData.itemPrefabPath);
                if (prefabData.itemPrefab == null)
                {
                    Logger.LogError("GenericViewList", "LoadPrefab cannot find prefab " + prefabData.itemPrefabPath);
                }
            }
        }

        /// <summary>
        /// Replaces only the regular prefab, not the first-item prefab, and skips the load when
        /// this path is already loaded.
        /// </summary>
        public void LoadPrefab(string prefabPath)
        {
            if (prefabPath == prefabData.itemPrefabPath && prefabData.itemPrefab != null)
            {
                return;
            }

            // The asset manager is read again here, so this works even when Awake returned early
            // or has not run yet.
            _assetManager = GameApplication.Instance.AssetManager;
            prefabData.itemPrefabPath = prefabPath;
            prefabData.itemPrefab = _assetManager.GetResource<GameObject>(prefabPath);
            if (prefabData.itemPrefab == null)
            {
                Logger.LogError("GenericViewList", "LoadPrefab cannot find prefab " + prefabData.itemPrefabPath);
            }
        }
        
        private GameObject GetPrefabToInstantiate()
        {
            if(_itemList.Count == 0 && prefabDataFirst.itemPrefab != null)
                return prefabDataFirst.itemPrefab;
            return prefabData.itemPrefab;
        }

        /// <summary>
        /// Instantiates without a parent; AddItem parents the object afterward.
        /// </summary>
        protected GameObject AddItemGo()
        {
            var prefab = GetPrefabToInstantiate();
            if (prefab == null)
            {
                Logger.LogError("GenericViewList", "AddItemGo missing prefab");
                return null;
            }
            return Object.Instantiate(prefab);
        }

        /// <summary>
        /// Returns null when no prefab is set or the instance lacks a TItemView; in the second case
        /// the instance is destroyed and neither list changes.
        /// </summary>
        public TItemView AddItem()
        {
            TItemView itemView = null;
            GameObject itemGo = AddItemGo();
            if (itemGo == null)
            {
                return itemView;
            }
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            itemGo.transform.SetParent(transform, false);

            itemView = itemGo.GetComponentOrInterface<TItemView>();
            if (itemView == null)
            {
                Logger.LogError("GenericViewList", "AddItem " + itemGo + " missing component " + typeof(TItemView));
                Object.Destroy(itemGo);
                return itemView;
            }

            _itemList.Add(itemView);
            gameObjectList.Add(itemGo);

            OnItemAdded(itemView, itemGo);
            return itemView;
        }

        protected virtual void OnItemAdded(TItemView itemView, GameObject itemGo)
        {
            ItemAddedAction(itemView);
         }

        public TItemView AddItem(TItemData data)
        {
            TItemView itemView = AddItem();

            if (itemView == null)
            {
                return itemView;
            }

            SetItemData(data, itemView);

            return itemView;
        }

        private static void SetItemData(TItemData data, TItemView item)
        {
            IGenericListData<TItemData> genericListData = item as IGenericListData<TItemData>;
            if (genericListData != null)
            {
                genericListData.SetData(data);
            }
        }

        /// <summary>
        /// Reset runs first, so earlier views, data and scroll shift are cleared before the new
        /// entries are added.
        /// </summary>
        public void SetItems(List<TItemData> dataList)
        {
            Reset();
            AddItems(dataList);
        }

        /// <summary>
        /// Does nothing while the component is inactive or for an empty list. All entries join
        /// _dataList, which sets the content height, but the coroutine creates views only until one
        /// falls out of range.
        /// </summary>
        public void AddItems(List<TItemData> dataList)
        {
            if(!isActiveAndEnabled)
                return;
            if(dataList.Count == 0)
                return;
            _dataList.AddRange(dataList);
            StartCoroutine(AddItemsCoro(dataList));
        }

        /// <summary>
        /// Top spacing is the absolute world y of the first object. The item height, spacing
        /// included, is the gap between the bottom edges of the first two objects; with one object
        /// it is that object's rect height. Example: bottom edges at -100 and -210 give 110.
        /// </summary>
        private void CalcHeight()
        {
            var rectTransform = gameObjectList[0].transform.GetRectTransform();
            _firstItemTopSpacing = Mathf.Abs(rectTransform.transform.position.y);
            if (gameObjectList.Count > 1)
            {
                var rTransform = gameObjectList[1].transform.GetRectTransform();
                _heightOfItem = Mathf.Abs(rTransform.offsetMin.y - rectTransform.offsetMin.y);
            }
            else
            {
                _heightOfItem = rectTransform.rect.height;
            }
            CalcTotalListHeight();
        }

        private void CalcTotalListHeight()
        {
            // Example: 50 entries of height 110 plus a top spacing of 20 give a content height of
            // 5520.
            _totalHeight = _dataList.Count * _heightOfItem + _firstItemTopSpacing;
            scrollRect.content.SetHeight(_totalHeight);
        }

        /// <summary>
        /// Views are created one at a time, so each position check sees settled layout values.
        /// </summary>
        private IEnumerator AddItemsCoro(List<TItemData> dataList)
        {
            bool areAllVisible = true;
            for (int index = 0; index < dataList.Count; ++index)
            {
                yield return new WaitForEndOfFrame(); // allow previous item to update RectTransform
                AddItem(dataList[index]);
                yield return new WaitForEndOfFrame(); // AddItem is asynchronous, must wait for single frame to allow content to update

                // Until item height is measured, the buffer in CheckItemPosition is zero;
                // measuring at the third item lets later checks use a real buffer.
                if (index == 2) // calculate when we have all necessary info
                {
                    CalcHeight();
                }
                
                areAllVisible = UpdateVisibleList();
                // Stops at the first view outside the range; that view stays and acts as the spare
                // for cycling.
                if (!areAllVisible)
                {
                    break;
                }
            }

            // Measures again with the final views, then hands sizing over from the layout
            // components to CalcTotalListHeight.
            CalcHeight();
            var contentSizeFitter = GetComponentInParent<ContentSizeFitter>();
            if (contentSizeFitter != null)
            {
                contentSizeFitter.enabled = false;
                UpdateContentHeight();
            }
            if (parentVerticalLayout != null)
            {
                parentVerticalLayout.enabled = false;
            }
        }

        private void UpdateContentHeight()
        {
            CalcTotalListHeight();
            scrollRect.content.SetHeight(_totalHeight);
        }

        /// <summary>
        /// Linear search over views, not over data; null views fail the type test and are skipped.
        /// Returns -1 when no id matches.
        /// </summary>
        public int GetItemIndexById(TDataId id)
        {
            for (int i = 0; i < _itemList.Count; ++i)
            {
                var item = _itemList[i];
                if (item is IIdentifiable<TDataId>)
                {
                    if (item.GetId().Equals(id))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public TItemView GetItemById(TDataId id)
        {
            int index = GetItemIndexById(id);
            if (index != -1)
            {
                return _itemList[index];
            }

            return null;
        }

        /// <summary>
        /// The view itself is kept: RemoveItemData rebinds the remaining views after the entry is
        /// removed. When there is no LayoutElement to animate, the data is removed at once.
        /// </summary>
        public void RemoveItemById(TDataId id, bool showAnimation = false)
        {
            int index = GetItemIndexById(id);
            if (index > -1)
            {
                var result = AnimateRemoveItem(index, (int j) => { RemoveItemData(id, index); });
                if (!result)
                    RemoveItemData(id, index);
            }
        }
        
        /// <summary>
        /// Removes the first entry with a matching id, shrinks the content height and rebinds
        /// children in sibling order from _dataOffset. Example: offset 5, 8 children and 12 entries
        /// left give children 0 to 6 entries 5 to 11, and child 7 is deactivated.
        /// </summary>
        private void RemoveItemData(TDataId id, int index)
        {
            TItemData itemData = _dataList.FirstOrDefault(item => item.GetId().Equals(id));
            if (itemData != null)
            {
                _dataList.Remove(itemData);
                toRemoveFromTop.Clear();
                toRemoveFromBottom.Clear();
                UpdateContentHeight();
                for (int i = 0; i < transform.GetChildren().Count(); ++i)
                {
                    var child = transform.GetChild(i);
                    int dataIndex = _dataOffset + i;
                    if (dataIndex < _dataList.Count)
                    {
                        SetItemData(_dataList[dataIndex], child.gameObject);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored; with animation the view is destroyed only when the
        /// collapse completes, or at once when there is nothing to animate.
        /// </summary>
        public void RemoveItemAt(int index, bool showAnimation = false)
        {
            if (index >= _itemList.Count || index < 0)
            {
                return;
            }

            if (showAnimation)
            {
                var result = AnimateRemoveItem(index, RemoveImmediate);
                if (!result)
                    RemoveImmediate(index);
            }
            else
            {
                RemoveImmediate(index);
            }
        }

        /// <summary>
        /// Listeners are notified before Destroy, so they still see the live object; both lists
        /// drop the same index to stay aligned.
        /// </summary>
        private void RemoveImmediate(int index)
        {
            OnItemRemoved(_itemList[index], gameObjectList[index]);
            Destroy(gameObjectList[index]);
            _itemList.RemoveAt(index);
            gameObjectList.RemoveAt(index);
        }

        /// <summary>
        /// Returns false, doing nothing, when the object has no LayoutElement. Otherwise it fades a
        /// CanvasGroup from alpha 1 to 0 over 0.2 s when present, then collapses, and returns true
        /// while the callback runs later.
        /// </summary>
        bool AnimateRemoveItem(int index, Action<int> onAnimationComplete)
        {
            var go = gameObjectList[index];
            var layoutElement = go.GetComponent<LayoutElement>();
            if (layoutElement == null)
            {
                return false;
            }

            var targetCg = go.GetComponent<CanvasGroup>();
            if (targetCg != null)
            {
                // Fade Item Out
                
                LeanTween.value(go, (float v) =>
                {
                    targetCg.alpha = v;
                }, 1f, 0f, 0.2f).setOnComplete(() =>
                {
                    AnimateListCollapse (index, go, layoutElement, onAnimationComplete);
                });
            }
            else 
            {
                AnimateListCollapse (index, go, layoutElement, onAnimationComplete);    
            }
            
            return true;
        }

        /// <summary>
        /// Collapses whichever of minHeight and preferredHeight is larger, minHeight when they are
        /// equal, easing it to 0 over 0.3 s so the layout closes the gap. Example: min 80 and
        /// preferred 120 animate preferred from 120 to 0.
        /// </summary>
        void AnimateListCollapse (int index, GameObject go, LayoutElement c, Action<int> onAnimationComplete) {

            var valueToChange = Mathf.Max(c.minHeight, c.preferredHeight);
            var animateMinHeight = valueToChange == c.minHeight;
            var animatePrefHeight = valueToChange == c.preferredHeight;
            const float animationDuration = 0.3f;
            LeanTween.value(go, (float v, object obj) => {
                
                if (animateMinHeight)
                {
                    c.minHeight = v;
                }
                else if(animatePrefHeight)
                {
                    c.preferredHeight = v;
                }
                
            }, valueToChange, 0f, animationDuration).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => {
                
                // The collapsed height and alpha are restored because RemoveItemById reuses this
                // object for another entry.
                if(animateMinHeight)
                {
                    c.minHeight = valueToChange;
                }
                else if(animatePrefHeight)
                {
                    c.preferredHeight = valueToChange;
                }
                var cg = go.GetComponent<CanvasGroup>();
                if (cg != null)
                {
                    cg.alpha = 1f;
                }

                onAnimationComplete(index);

            });
             
        }

        protected virtual void OnItemRemoved(TItemView itemView, GameObject itemGo)
        {
            ItemRemovedAction(itemView);
        }

        /// <summary>
        /// Stops a running AddItemsCoro and removes views from last to first without animation, so
        /// the remaining indexes stay valid.
        /// </summary>
        public void Reset()
        {
            StopAllCoroutines();
            for (int i = _itemList.Count - 1; i >= 0; --i)
            {
                RemoveItemAt(i);
            }

            visibleObjects.Clear();
            _dataList.Clear();
            toRemoveFromTop.Clear();
            toRemoveFromBottom.Clear();
            // Subtracting the accumulated shift returns the transform to its start; after three
            // CycleDown steps of 110 the offset is -330, so y rises by 330.
            var pos = transform.localPosition;
            pos.y -= _innerListOffset;
            transform.localPosition = pos;
            _innerListOffset = 0;
            _dataOffset = 0;

            // Re-enables the layout components that AddItemsCoro turned off, so the next batch
            // lays out from scratch.
            var contentSizeFitter = GetComponentInParent<ContentSizeFitter>();
            if (contentSizeFitter != null)
            {
                contentSizeFitter.enabled = true;
            }
            if (parentVerticalLayout != null)
            {
                parentVerticalLayout.enabled = true;
            }
        }

        /// <summary>
        /// Unsubscribes from the scroll rect before Reset, then drops the add and remove delegates.
        /// </summary>
        public void OnDestroy()
        {
            StopAllCoroutines();
            if (scrollRect != null)
            {
                scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
            }
            Reset();
            ItemAddedAction = null;
            ItemRemovedAction = null;
        }
    }

    /// <summary>
    /// Fixes the id type of the three-argument GenericViewList to string.
    /// </summary>
    public class GenericViewList<TItemView,TItemData> : GenericViewList<TItemView, TItemData, string> where TItemView : class
    {
        public GenericViewList(){}
    }

    public class GenericViewList<TItemView> : GenericViewList<TItemView, object, string> where TItemView : class
    {
        public GenericViewList(){}
    }

    /// <summary>
    /// Uses plain Component views with object data and string ids.
    /// </summary>
    public class GenericViewList : GenericViewList<Component, object, string>
    {
        public GenericViewList(){}
    }

    [Serializable]
    public class PrefabData
    {
        public GameObject itemPrefab;
        public string itemPrefabPath;
    }

}
