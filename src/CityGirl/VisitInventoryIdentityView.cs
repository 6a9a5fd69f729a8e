/*
 * Fills the closet with another player's outfit items during a visit and marks which ones can be
 * borrowed. SetItemsList stores the chosen category and, once visit data exists, resets the
 * preview to the current outfit. It then keeps the visited outfit's items in that category that
 * are valid and either owned by the visited player or unowned, and lists them with borrowable
 * cells last. Reopening the closet or receiving avatar data rebuilds the stored category, and
 * closing resets the outfit and hides the rotate control. Selecting an item that cannot be
 * borrowed, or unselecting one that can, returns the avatar to the current outfit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    public class VisitInventoryIdentityView : GameView, IInventoryIdentity
    {
		#pragma warning disable
        [Inject] public VisitService visitService { get; set; }
        [Inject] public AvatarDataReceivedSignal avatarDataReceivedSignal { get; set; }
        [Inject] public IGeneralDialogService generalDialog { get; set; }
        [Inject] public InventoryItemSelectedSignal itemSelectedSignal { get; set; }
        [Inject] public InventoryItemUnSelectedSignal itemUnSelectedSignal { get; set; }
        [Inject] public InnerPopupToggleSignal innerPopupToggleSignal { get; set; }
        [Inject] public BackToCurrentOutfitSignal backToCurrentOutfitSiganl { get; set; }
        [Inject] public InventoryStateModel inventoryStateModel { get; set; }
        [Inject] public BorrowItemResponseSignal borrowItemResponseSignal { get; set; }
        [Inject] public OutfitItemPreviewSignal outfitItemPreviewSignal { get; set; }
        [Inject] public ShowAvatarRotateSignal showAvatarRotateSignal { get; set; }
		[Inject] public BackToCurrentOutfitSignal backToCurrentOutfitSignal { get; set; } 
		#pragma warning restore
		
        public InventoryItemList inventoryItemList;

        /// <summary>
        /// An empty string means no category has been chosen yet; OnClosetToggled and OnDataRecived
        /// skip the rebuild in that case.
        /// </summary>
        private string _selectedCategoryId = string.Empty;

        protected override void AddListeners()
        {
            avatarDataReceivedSignal.AddListener(OnDataRecived);
            innerPopupToggleSignal.AddListener(OnClosetToggled);
            inventoryItemList.ToggleSelectedEvent += InventoryItemList_ToggleSelectedEvent;
            inventoryItemList.ToggleUnSelectedEvent += InventoryItemList_ToggleUnSelectedEvent;
        }

        /// <summary>
        /// Unselecting a borrowable item ends its preview, so the avatar goes back to the current
        /// outfit.
        /// </summary>
        void InventoryItemList_ToggleUnSelectedEvent (InventoryItemView obj)
        {
            if(obj.GetData().canBorrow)
                backToCurrentOutfitSignal.Dispatch();
        }

        void InventoryItemList_ToggleSelectedEvent (InventoryItemView obj)
        {
            if(!obj.GetData().canBorrow)
                backToCurrentOutfitSignal.Dispatch();
        }

        protected override void RemoveListeners()
        {
            avatarDataReceivedSignal.RemoveListener(OnDataRecived);
            innerPopupToggleSignal.RemoveListener(OnClosetToggled);
            inventoryItemList.ToggleSelectedEvent -= InventoryItemList_ToggleSelectedEvent;
            inventoryItemList.ToggleUnSelectedEvent -= InventoryItemList_ToggleUnSelectedEvent;

        }

        private void OnClosetToggled(bool isOpen, Vector3 bla)
        {
            if (!isOpen)
            {
                backToCurrentOutfitSiganl.Dispatch();
                showAvatarRotateSignal.Dispatch(false);
            }
            else
            {
                showAvatarRotateSignal.Dispatch(true);

                if (!string.IsNullOrEmpty(_selectedCategoryId))
                {
                    SetItemsList(_selectedCategoryId);
                }
            }
        }

        private void OnDataRecived(AvatarData data)
        {
            if (_selectedCategoryId != string.Empty)
            {
                SetItemsList(_selectedCategoryId);
            }
        }

        /// <summary>
        /// Status is settled in priority order: owned, then borrowed, then in use by the visited
        /// player. An item is borrowable only when none of these apply. For example, an item that
        /// is both owned and held shows "Owned" and cannot be borrowed.
        /// </summary>
        private InventoryCellData CreateInventoryCellData(InventoryItemData item)
        {
            bool isBorrowed = inventoryStateModel.HasItem(item.id);
            bool isUsedByVisitedPlayer = visitService.VisitData.Outfit.items.FirstOrDefault(x => x.id == item.id) != null;
            bool owned = inventoryStateModel.HasOwnedItem(item.id);
            bool canBorrow = false;

            string status = string.Empty;

            if (owned)
            {
                status = "Owned";
                canBorrow = false;
            }
            else if (isBorrowed)
            {
                status = "Borrowed";
                canBorrow = false;
            }
            else if (isUsedByVisitedPlayer)
            {
                status = "In Use";
                canBorrow = false;
            }
            else
            {
                canBorrow = true;
            }

            return new InventoryCellData(item, true, canBorrow, owned, status);
        }

        public void SetItemsList(string categoryId)
        {
            _selectedCategoryId = categoryId;

            // Without visit data, only the category is stored; OnDataRecived or reopening the
            // closet lists it later.
            if (visitService.VisitData == null)
            {
                return;
            }

            backToCurrentOutfitSignal.Dispatch();

            // The filter also admits items with an empty owner, and the next step stamps the
            // visited player's id on every item kept.
            List<InventoryItemData> items = visitService.VisitData.GetOutfitItemsOfCategory(categoryId).Where(item => IsVisitedAvatarItem(item)).ToList();

            // change owner to be the actual owner id
            items.ForEach(item => item.owner = visitService.VisitData.PlayerId);

            List<InventoryCellData> views = items.Select(item => CreateInventoryCellData(item)).ToList();
            // Pushes items that cannot be borrowed before borrowable ones; the sort is not
            // stable, so order within each group is not kept.
            views.Sort( (InventoryCellData item1, InventoryCellData item2) =>
               {
                   return item1.canBorrow.CompareTo(item2.canBorrow);
               }
            );
            inventoryItemList.SetItems(views);
        }

        private bool IsVisitedAvatarItem(InventoryItemData item)
        {
            // Needs VisitData to be non-null; it is reached only after SetItemsList has checked
            // it.
            return inventoryStateModel.IsValid(item) && (item.owner == visitService.VisitData.PlayerId || string.IsNullOrEmpty(item.owner));
        }

    }
}
