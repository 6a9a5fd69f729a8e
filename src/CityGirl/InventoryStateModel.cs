/*
 * Keeps the player's clothing inventory, backed by InventoryStateData: items owned outright and
 * items borrowed from friends with an expiry time. On init it creates any missing data, converts
 * the old list format, seeds default items when the list is empty, attaches each item's config and
 * sets the player id as owner on items that have none. Queries mostly go through ValidItems, which
 * drops expired items, and several return clones so callers cannot change stored items. Methods
 * that change state edit _data.items in place and then call Save. Adding an item dispatches the
 * item-added signal with a copy, and resetting the closet dispatches the burn signal.
 */
using System;
using strange.extensions.injector.api;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
public class InventoryStateModel : StateModel<InventoryStateData>
{
        /// <summary>
        /// Outcome of BorrowItem: the first two values come from its count checks, and UnknownError
        /// is returned when adding the item fails.
        /// </summary>
        public enum BorrowResult {
            Success,
            TooManyBorrowedFromFriend,
            TooManyBorrowed,
            UnknownError,
        };

        [Inject]
        public OutfitItemConfigModel configModel { get; set; }
        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel {get; set;}
        [Inject]
        public InventoryOutfitItemAddedSignal outfitItemAddedSignal {get; set;}
        [Inject]
        public InventoryBurnClosetSignal burnClosetdSignal {get; set;}
        [Inject]
        public ServerTimeService serverTimeService {get; set;} 

        /// <summary>
        /// Recomputed on every read by running _data.items through IsValid into a new list, so each
        /// call asks the server time service again. The list holds the stored instances, not
        /// copies, and is null before data or its list exists.
        /// </summary>
        public List<InventoryItemData> ValidItems {
            get {
                if (_data == null) {
                    return null;
                }
                if (_data.items == null) {
                    return null;
                }
                return _data.items.Where(IsValid).ToList ();
            }
        }

        /// <summary>
        /// Items whose owner is the current player id or empty; unlike ValidItems it does not
        /// filter by expiry.
        /// </summary>
        public List<InventoryItemData> OwnedItems {
            get {
                if (_data == null) {
                    return null;
                }
                if (_data.items == null) {
                    return null;
                }
                var id = PlayerId.Get();
                return _data.items.Where (item => item.owner == id || item.owner.IsNullOrEmpty()).ToList ();
            }
        }

        /// <summary>
        /// An empty expiry means the item never expires; otherwise the server time service decides
        /// whether the expiry has passed.
        /// </summary>
        public bool IsValid(InventoryItemData item) {
            if (item.expiry.IsNullOrEmpty()) {
                return true;
            } else {
                return !serverTimeService.IsTimeUp(item.expiry);
            }
        }

        public bool IsBorrowed(InventoryItemData item) {
            return !item.owner.IsNullOrEmpty();
        }

        /// <summary>
        /// The order matters here. The list must exist before the old-format check, and conversion
        /// must run before the empty check, so that converted saves are not replaced with defaults.
        /// Configs are then attached to whichever list results.
        /// </summary>
        protected override bool ValidateInit() {
            if (_data == null) {
                _data = new InventoryStateData ();
            }
            if (_data.items == null) {
              _data.items = new List<InventoryItemData>();
            }
            if (IsInOldFormat()) {
                ConvertOldFormatToNew();
                Save ();
            }
            // A new or empty inventory gets one item per default id from the outfit state.
            if (_data.items.Count() == 0) { // initialize outfit defaults
                var state = outfitStateModel.GetState ();
                _data.items = state.defaultItems.Select (item => new InventoryItemData (item.id)).ToList();
                Save ();
            }

            // Attaches each item's config by id; GetItemPaths and GetAssetNames in
            // InventoryStateData read it back through GetConfig.
            foreach (var item in _data.items) {
                var config = configModel.GetConfig (item.id);
                item.SetConfig (config);
            }

            UpdateItemOwner ();

            return true;
        }

        /// <summary>
        /// Gives every item with an empty owner the current player id, and saves only if at least
        /// one item changed.
        /// </summary>
        void UpdateItemOwner() {
            var owner = PlayerId.Get ();
            bool changed = false;
            foreach (var item in _data.items) {
                if (item.owner.IsNullOrEmpty()) {
                    item.owner = owner;
                    changed = true;
                }
            }
            if (changed) {
                Save();
            }
        }

        /// <summary>
        /// Old format means the new list is empty while the obsolete list still has entries.
        /// </summary>
        bool IsInOldFormat() {
            return _data.items.Count() == 0 && !_data.inventoryItems.IsNullOrEmpty();
        }

        /// <summary>
        /// Clearing the old list keeps IsInOldFormat false on later loads.
        /// </summary>
        void ConvertOldFormatToNew() {
            _data.items = _data.inventoryItems.Select(item => new InventoryItemData(item)).ToList();
            _data.inventoryItems.Clear ();
        }

        /// <summary>
        /// Rejects configs whose target is not an outfit target. An id that is already present is
        /// updated in place rather than added twice: owner and expiry are overwritten with the
        /// passed values and isDisplayed is reset. For example, re-adding a borrowed item with the
        /// default arguments sets both owner and expiry to empty strings. Returns the result of
        /// Save.
        /// </summary>
        public bool AddItemToInventory(OutfitItemConfigData itemConfig, string owner = "", string expiry = "") {
            if (!CategoryConfigData.IsOutfitTarget(itemConfig.itemProperty.target)) {
                Logger.LogError (_loggerModule, "AddOutfitItem: called with makeup item: " + itemConfig.ToLogString ());
                return false;
            }
            var item = _data.items.FirstOrDefault (i => i.id == itemConfig.id);
            if (item != null) {
                if (owner != item.owner) {
                    item.owner = owner;
                }
                if (expiry != item.expiry) {
                    item.expiry = expiry;
                }
                item.isDisplayed = false;

                // Listeners get a clone, so they cannot change the stored item.
                outfitItemAddedSignal.Dispatch(item.Clone());

                return Save ();
            }

            // New items record the player's current level.
            item = new InventoryItemData (itemConfig, playerStateModel.GetState().level);
            item.owner = owner;
            item.expiry = expiry;
            _data.items.Add (item);

            outfitItemAddedSignal.Dispatch(item.Clone());

            return Save();
        }

        /// <summary>
        /// Expired items count as absent.
        /// </summary>
        public bool HasItem(string id) {
            return ValidItems.FirstOrDefault (item => item.id == id) != null;
        }

        public bool HasOwnedItem(string id) {
            var playerId = PlayerId.Get ();
            var itemById = ValidItems.FirstOrDefault (x => x.id == id);
            if (itemById == null) {
                return false;
            }
            // In debug builds, a valid item with no expiry counts as owned whatever its owner.
            if (itemById.expiry.IsNullOrEmpty() && Debug.isDebugBuild) {
                return true;
            }
            return ValidItems.FirstOrDefault (item => item.id == id && (item.owner == playerId || item.owner.IsNullOrEmpty())) != null;
        }

        public bool HasAllItems(List<string> items) {
            foreach (var itemId in items) {
                if (ValidItems.FirstOrDefault (item => item.id == itemId) == null) {
                    return false;    
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the ids in order and stops at the first match; with excludeBorrowed the check is
        /// HasOwnedItem, otherwise HasItem.
        /// </summary>
        public bool HasAnyOfItems(string[] items, bool excludeBorrowed = true) {
            if (excludeBorrowed) {
                return items.FirstOrDefault(item => HasOwnedItem(item)) != null;
            } else {
                return items.FirstOrDefault(item => HasItem(item)) != null;
            }
        }

        public bool HasAnyOfItems(IList<string> items, bool excludeBorrowed = true) {
            return HasAnyOfItems(items.ToArray(), excludeBorrowed);
        }

        /// <summary>
        /// Both branches return clones; the owned branch uses OwnedItems, which does not filter by
        /// expiry.
        /// </summary>
        public IEnumerable<InventoryItemData> GetItemsOfCategory(string categoryId, bool includeBorrowed = true) {
          if (includeBorrowed) {
            return ValidItems.Where(item => item.IsOfCategory(categoryId)).Select(item => item.Clone());
          } else {
            return OwnedItems.Where(item => item.IsOfCategory(categoryId)).Select(item => item.Clone());
          }
        }

        public int NumOfItemsInCategory(string categoryId) {
            return ValidItems.Count(item => item.IsOfCategory(categoryId));
        }

        /// <summary>
        /// By default an expired item gives null, while includeExpiredItems searches the raw list;
        /// either way the stored instance is returned, not a clone.
        /// </summary>
        public InventoryItemData GetItem(string itemId, bool includeExpiredItems=false) {
            if (includeExpiredItems) {
                return _data.items.FirstOrDefault(item => item.id == itemId);
            }
            return ValidItems.FirstOrDefault(item => item.id == itemId);
        }
        
        /// <summary>
        /// Items that never expire report Int32.MaxValue; otherwise the server's remaining time is
        /// cast to int, dropping fractional seconds.
        /// </summary>
        public int GetExpiryTimeLeft(InventoryItemData item) {
            if (item.expiry.IsNullOrEmpty()) {
                return Int32.MaxValue;
            }
            return (int) serverTimeService.TimeLeft(item.expiry).TotalSeconds;            
        }

        /// <summary>
        /// Among valid borrowed items that have an expiry, picks the one with the least time left,
        /// and only counts items under three days. Example: items with 5 days and 10 hours left
        /// give the 10-hour one, while a single item with 4 days left gives null. The result is a
        /// clone.
        /// </summary>
        public InventoryItemData GetNearestExpiredItem() {
            var items = GetUnownedItems();
            TimeSpan minExpiry = new TimeSpan(3, 0, 0, 0);
            InventoryItemData nearestExpiredItem = null;
            items.ForEach(item => {
                if (!item.expiry.IsNullOrEmpty()) {
                    var timeLeft = serverTimeService.TimeLeft(item.expiry);
                    if (timeLeft.CompareTo(minExpiry) < 0) {
                        minExpiry = timeLeft;
                        nearestExpiredItem = item.Clone();
                    }
                }
            });
            return nearestExpiredItem;
        }

        /// <summary>
        /// Returns the ids from the given list that no valid item has, keeping input order and
        /// duplicates; null input gives null.
        /// </summary>
        public List<string> GetUnownedItemIds(List<string> itemIds) {
            if (itemIds == null) {
                return null;
            }
            var result = new List<string>();
            foreach (var itemId in itemIds) {
                if (ValidItems.FirstOrDefault (item => item.id == itemId) == null) {
                    result.Add(itemId);
                }
            }
            return result;
        }

        /// <summary>
        /// Ids of valid items held from someone else: the owner is set and is not the player, and
        /// the item has an expiry.
        /// </summary>
        public List<string> GetUnownedItemIds() {
            var playerId = PlayerId.Get ();
            return ValidItems.Where(item => item.owner != playerId && 
                                            !item.owner.IsNullOrEmpty() && 
                                            !item.expiry.IsNullOrEmpty()).Select(item => item.id).ToList();
        }

        public List<InventoryItemData> GetUnownedItems() {
            var playerId = PlayerId.Get ();
            return ValidItems.Where(item => item.owner != playerId && 
                                            !item.owner.IsNullOrEmpty() && 
                                            !item.expiry.IsNullOrEmpty()).ToList();
        }

        /// <summary>
        /// Expired items not yet marked as displayed; MarkItemsAsDisplayed takes their ids so each
        /// expiry is reported once.
        /// </summary>
        public List<InventoryItemData> GetExpiredItems() {
            var expired = _data.items.Where(item => !IsValid(item) && !item.isDisplayed).ToList();
            return expired;
        }

        // update usage item data (Last Used, Last Used Count)
        public InventoryItemData UpdateItemUseData(string id, string useDate, string yesterdayDate) {
            // Counts at most one use per date, compared as exact strings. If lastUsed already
            // equals useDate, or the item is borrowed, a clone is returned unchanged. Example:
            // lastUsed "d1", yesterdayDate "d1" and useDate "d2" set usedYesterday to true, set
            // lastUsed to "d2" and add one to useCount.
            var item = _data.items.FirstOrDefault(i => i.id == id);
            if (item == null) {
                Logger.LogError(_loggerModule, "UpdateItemStyle called with illegal id=" + id);
                return null;
            }

            if (!IsValid (item)) {
                return null;
            }

            if (item.lastUsed == useDate || IsBorrowed(item)) {
                return item.Clone ();
            }

            // Must run before lastUsed is overwritten, because it compares the previous use date.
            item.usedYesterday = item.lastUsed == yesterdayDate;

            item.lastUsed = useDate;
            ++item.useCount;
            Save ();

            return item.Clone ();
        }

        /// <summary>
        /// The per-friend limit is checked with &gt;=, while the total limit is checked with &gt;
        /// and only when maxTotal is positive. Example: maxFromFriend 1 rejects once one valid item
        /// from that owner exists, but maxTotal 3 with 3 items borrowed still passes. The expiry is
        /// borrowTimeInHours from now at hour precision.
        /// </summary>
        public BorrowResult BorrowItem(string itemId, string owner, int maxFromFriend, int maxTotal, int borrowTimeInHours) {
            if (GetBorrowedItemsCount(owner) >= maxFromFriend) {
                return BorrowResult.TooManyBorrowedFromFriend;
            }
            if (maxTotal > 0) {
                if (GetTotalBorrowedItemsCount() > maxTotal) {
                    return BorrowResult.TooManyBorrowed;
                }
            }

            var itemConfig = configModel.GetItemById(itemId);
            var expiry = serverTimeService.GetTimeFromNowAsString(borrowTimeInHours, DateTimePrecision.Hour);
            var result = AddItemToInventory (itemConfig, owner, expiry);
            if (result) {
                return BorrowResult.Success;
            } else {
                return BorrowResult.UnknownError;
            }
        }

        /// <summary>
        /// Only valid items can be changed, so setting the expiry of an already expired item does
        /// nothing.
        /// </summary>
        public void SetItemExpiry(string id, string expiry) {
            var item = ValidItems.FirstOrDefault(x => x.id == id);
            if (item != null) {
                item.expiry = expiry;
                Save ();
            }
        }
        
        public void SetAllItemsExpiry(List<string> idList, string expiry)
        {
            var save = false;
            foreach (var id in idList)
            {
                var item = ValidItems.FirstOrDefault(x => x.id == id);
                if (item != null)
                {
                    item.expiry = expiry;
                    save = true;
                }
            }
            if (save) Save ();
        }

        /// <summary>
        /// True only when no valid item is held from this friend, regardless of any limit.
        /// </summary>
        public bool CanBorrowFromFriend(string friendId) {
            var borrowedItemsCount = GetBorrowedItemsCount (friendId);
            if (borrowedItemsCount > 0) { 
                return false;
            }
            return true;
        }

        int GetBorrowedItemsCount(string friendId) {
            return ValidItems.Count (item => item.owner == friendId);
        }

        int GetTotalBorrowedItemsCount() {
            var playerId = PlayerId.Get ();
            return ValidItems.Count (item => !item.owner.IsNullOrEmpty() && item.owner != playerId);
        }

        /// <summary>
        /// Saves even when no id matches.
        /// </summary>
        public void MarkItemsAsDisplayed(List<string> expiredItems) {
            _data.items.Where (item => expiredItems.Contains (item.id)).ToList().ForEach (expiredItem => expiredItem.isDisplayed = true);
            Save ();
        }

        /// <summary>
        /// Searches the raw list, so expired items can be extended. An expired item gets amount
        /// counted from the current local time, while a running one gets amount added to its
        /// current expiry.
        /// </summary>
        public bool ExtendBorrowTime(string itemId, float amount, DateTimePrecision precision) {
            var item = _data.items.FirstOrDefault(x => x.id == itemId);
            if (item == null) {
                Logger.LogError("Trying to extend a non-existing inventory item id: " + itemId);
                return false;
            }

            var currentExpiry = ServerTimeService.ToLocal(item.expiry);
            if (serverTimeService.IsTimeUp(currentExpiry)) {
                item.expiry = serverTimeService.GetTimeFromDateAsString(serverTimeService.GetLocalTime(), amount, precision);
            } else {
                item.expiry = serverTimeService.GetTimeFromDateAsString(currentExpiry, amount, precision);    
            }

            return Save();
        }

        /// <summary>
        /// Each add already saves on its own, and the final Save runs even when no configs are
        /// returned.
        /// </summary>
        public void RobItems(int minIndex, int maxIndex) {
            var itemConfigs = configModel.GetItemsOfIndexes(minIndex, maxIndex);
            foreach (var itemConfig in itemConfigs) {
                AddItemToInventory(itemConfig);
            }
            Save();
        }

        /// <summary>
        /// Same as RobItems, but takes the configs of one shop.
        /// </summary>
        public void RobShop(string shop) {
            var itemConfigs = configModel.GetItemsOfShop(shop);
            foreach (var itemConfig in itemConfigs) {
                AddItemToInventory(itemConfig);
            }
            Save();
        }

        /// <summary>
        /// Replaces the whole list, dropping borrowed and bought items alike, with new items built
        /// from the outfit state's defaults. It then saves and notifies listeners.
        /// </summary>
        public void BurnCloset() {
            _data.items = outfitStateModel.GetState().defaultItems.Select(item => new InventoryItemData(item)).ToList();
            Save();
            burnClosetdSignal.Dispatch();
        }
}
}
