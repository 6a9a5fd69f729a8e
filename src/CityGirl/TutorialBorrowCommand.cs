/*
 * Runs a tutorial step that fills the visit inventory with three fixed outfits, opens the popup
 * panel and guides the player with tutorial hands until a borrow happens. DoExecute attaches the
 * panel, borrow-signal and item-expand handlers, then opens the panel, and OnOpenStart locks the
 * tabs to the first category. A two-second delayed call shows hands over all dresses unless the
 * player expands an item first, which cancels it and shows only the hand for that item. A borrow
 * response closes the panel, and the close animation's completion ends the step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class TutorialBorrowCommand : TutorialStepCommand
    {
        [Inject]
        public BorrowItemResponseSignal borrowItemResponseSignal { get; set; }

        [Inject]
        public AvatarOutfitReplaceSignal avatarOutfitReplaceSignal { get; set; }

        [Inject]
        public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        InnerPopUpOpenClose _openClosePanel;
        InventoryPanelView _inventory;
        VisitInventoryIdentityView _localInventory;
        /// <summary>
        /// Pending delayed call that reveals all dress hands; it is set to null once cancelled, so
        /// it is cancelled at most once.
        /// </summary>
        LTDescr _tweenData;
        TutorialHand _closetHand;
        /// <summary>
        /// Local position of _closetHand before its downward shift, restored when the item
        /// collapses.
        /// </summary>
        Vector3 _orgClosetHandPos;

        public override void DoExecute()
        {
            base.DoExecute();
            _openClosePanel = GameObject.FindObjectOfType<InnerPopUpOpenClose>();
            // Handlers are attached before OpenPanel so that the open-start callback that locks
            // the categories is not missed.
            _openClosePanel.OnToggleAnimCompleteEvent += HandleOnToggleAnimCompleteEvent;
            _openClosePanel.OnOpenStartEvent += OnOpenStart;
            borrowItemResponseSignal.AddListener(OnBorrow);
            _inventory = _openClosePanel.gameObject.GetComponent<InventoryPanelView>();
            _localInventory = _openClosePanel.gameObject.GetComponent<VisitInventoryIdentityView>();
            
            // Hiding the close button stops the player from dismissing the panel with it.
            _openClosePanel.closeButton.gameObject.SetActive(false);
            _tweenData = LeanTween.delayedCall(2f, ShowTutorialHandsOnDresses);

            var outfitItems = GetOutfitItems();
            outfitItems.ForEach(item => item.owner = "Jade");
            var items = outfitItems.Select(item => CreateInventoryCellData(item)).ToList();
            // Puts items whose canBorrow is false ahead of the rest; the comparator returns only
            // -1 or 1, never 0.
            items.Sort((item1, item2) =>
            {
                if (!item1.canBorrow)
                {
                    return -1;
                }
                else {
                    return 1;
                }
            });

            _localInventory.inventoryItemList.SetItems(items);
            _openClosePanel.OpenPanel();


            _localInventory.inventoryItemList.itemExpandedToggleEvent += OnItemExpanded;
        }

        void OnItemExpanded(string itemId, bool didExpand)
        {
            _handManager.HideAll();
            // Any expand or collapse cancels the pending two-second reveal, so the all-dresses
            // hint appears only if the player waits.
            if (_tweenData != null)
            {
                LeanTween.cancel(_tweenData.ltRect, _tweenData.uniqueId);
                _tweenData = null;
            }
            if (didExpand)
            {
                var itemIndex = _localInventory.inventoryItemList.GetItemIndexById(itemId);
                var hands = _handManager.GetAllHandsOfType(TutorialHand.Location.SelectDress);
                // Orders hands left to right by world x, so list index i matches item index i; for
                // example, the item at index 1 gets the second hand from the left.
                hands.Sort((hand1, hand2) => {
                    var pos1 = hand1.transform.position;
                    if (pos1.x < hand2.transform.position.x)
                    {
                        return -1;
                    }
                    else {
                        return 1;
                    }
                });
                _closetHand = hands[itemIndex];
                _orgClosetHandPos = _closetHand.transform.localPosition;
                var pos = _closetHand.transform.localPosition;
                // Moves the hand 140 local units down from where it normally sits.
                pos.y = pos.y - 140;
                _closetHand.transform.localPosition = pos;
                _closetHand.Show();
            }
            else if(_closetHand != null) {
                _closetHand.Hide();
                _closetHand.transform.localPosition = _orgClosetHandPos;
            }
        }


        void ShowTutorialHandsOnDresses()
        {
            _handManager.ShowAllHandsOfType(TutorialHand.Location.SelectDress);
        }

        void OnBorrow(BorrowData data, bool result)
        {
            _openClosePanel.ClosePanel();
        }

        void OnOpenStart()
        {
            _localInventory.inventoryItemList.AllowSwitchOff = false;
            // Category 0 is the only one left selectable.
            var outfitCat = 0;

            ShowOnlyOneCat(outfitCat);

        }

        void ShowOnlyOneCat(int selctedCat)
        {
            // Every top tab is made non-interactive.
            for (int i = 0; i < _inventory.topTabs.ItemList.Count; i++)
            {
                _inventory.topTabs.ItemList[i].gameObject.GetComponent<GoToggle>().interactable = false;
            }
            for (int i = 0; i < _inventory.categoriesList.ItemList.Count; i++)
            {
                var cat = _inventory.categoriesList.ItemList[i];
                // The chosen category is selected and every other category toggle is disabled, so
                // the player stays in that one list.
                if (i == selctedCat)
                {
                    _inventory.categoriesList.SelectItemByIndex(i, true);
                }
                else
                {
                    cat.gameObject.GetComponent<Toggle>().interactable = false;
                }
            }
        }

        InventoryCellData CreateInventoryCellData(InventoryItemData item)
        {
            return new InventoryCellData(item, true, true, false, string.Empty);
        }

        List<InventoryItemData> GetOutfitItems()
        {
            var items = new List<InventoryItemData>();
            var dresses = new List<string> { "CheckeredDress", "StripeyDress", "visitTut_YingYangDress" };
            dresses.ForEach(configId =>
            {
                var config = outfitItemConfigModel.GetConfigById(configId);
                var item = new InventoryItemData(config, 0);
                items.Add(item);
            });

            return items;

        }


        #region event handling

        void HandleOnToggleAnimCompleteEvent(bool isOpen)
        {
            // Only a completed closing animation ends the step; completed openings are ignored.
            if (!isOpen)
            {
                ExecuteFinalStep();
            }
        }

        /// <summary>
        /// Detaches each handler DoExecute attached, after the base class removes its own.
        /// </summary>
        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            borrowItemResponseSignal.RemoveListener(OnBorrow);
            _openClosePanel.OnToggleAnimCompleteEvent -= HandleOnToggleAnimCompleteEvent;
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
            _localInventory.inventoryItemList.itemExpandedToggleEvent -= OnItemExpanded;
        }

        #endregion

    }
}
