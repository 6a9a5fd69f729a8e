/*
 * Drives the player's own closet panel. It fills an item list for one category, turns the list's
 * select and unselect events into signals, and keeps the undress-all and go-shopping buttons in
 * step with the outfit model. Opening the panel shows a loading animation and waits for two
 * events: the panel's open animation finishing and the avatar reaching its spot, which is skipped
 * when avatars are off. Whichever event arrives second calls FinishLoading, which hides the loader
 * and lists the stored category. While a party outfit is awaited, the list shows single items
 * instead of complete outfits, borrowed items are stripped from the outfit, and selections go to
 * the party signal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Carries no data; UndressAll dispatches it after clearing the list's selection.
    /// </summary>
    public class UndressAllSignal : strange.extensions.signal.impl.Signal { }

    public class LocalInventoryIdentityView : GameView, IInventoryIdentity
    {
        #pragma warning disable

        [Inject] public PartyService partyService { get; set; }
        [Inject] public PartyCreateService partyCreateService { get; set; }

        [Inject] public InventoryStateModel inventoryStateModel { get; set; }
        [Inject] public OutfitStateModel outfitStateModel { get; set; }

        [Inject] public InventoryItemSelectedSignal itemSelectedSignal { get; set; }
        [Inject] public InventoryItemUnSelectedSignal itemUnSelectedSignal { get; set; }
        [Inject] public InventoryItemSelectedForPartySignal itemSelectedForPartySignal { get; set; }

        [Inject] public InventoryOutfitItemAddedSignal outfitItemAddedSignal { get; set; }
        [Inject] public InventoryBurnClosetSignal burnClosetSignal { get; set; }

        [Inject] public UndressAllSignal undressAllSignal { get; set; }
        [Inject] public InnerPopupToggleSignal innerPopupToggleSignal { get; set; }

        [Inject] public AvatarReachedDestinationSignal avatarReachedDestinationSignal { get; set; }
        [Inject] public WaitForAvatarInDestination waitForAvatarWalk { get; set; }

        [Inject] public ShowAvatarRotateSignal showAvatarRotateSignal { get; set; }

        public GameObject scrollObj;
        public InventoryItemList inventoryItemList;

        public Button uiButtonUndressAll;
        public Button uiButtonGoShopping;
        public Button uiButtonSaveForParty;

        public GameObject bottomButtons;
        public BorrowedItemInfoPanel borrowInfoPanel;
        public GameObject loadingAnim;

	    [Inject] public TutorialStateModel tutorialStateModel { get; set; }

        /// <summary>
        /// Taken from this same GameObject in Awake; AddListeners and RemoveListeners dereference
        /// it, so it must be set before either runs.
        /// </summary>
        private InnerPopUpOpenClose _panelAnimController;
        /// <summary>
        /// The two halves of the loading handshake. Each handler sets its own flag and calls
        /// FinishLoading only if the other is already set, so the order of arrival does not matter.
        /// Closing clears only _isPanelReady; _isAvatarInPlace is reset on the next open.
        /// </summary>
        private bool _isPanelReady;
        private bool _isAvatarInPlace;
        /// <summary>
        /// Stays null until SetItemsList is called, and FinishLoading skips the refresh while it is
        /// null or empty.
        /// </summary>
        private string _categoryId;

        /// <summary>
        /// When false, opening does not wait for the avatar walk. The avatar counts as in place at
        /// once and the camera is moved by AdjustCamera.
        /// </summary>
        public bool UseAvatars = true;

        /// <summary>
        /// Keeps the undress-all button non-interactable and is passed with every item-selected
        /// dispatch.
        /// </summary>
        public bool DisableUndressButton { get; set; }

        #pragma warning restore

        protected override void Awake()
        {
            DisableUndressButton = false;
            // Assigned before base.Awake so the controller is available to the listener methods.
            _panelAnimController = GetComponent<InnerPopUpOpenClose>();
            base.Awake();
        }

        protected override void AddListeners()
        {
            inventoryItemList.ToggleSelectedEvent += OnItemSelected;
            inventoryItemList.ToggleUnSelectedEvent += OnItemUnSelected;

            outfitItemAddedSignal.AddListener(OnOutfitItemAdded);
            burnClosetSignal.AddListener(OnBurnCloset);
            innerPopupToggleSignal.AddListener(OnToggleCloset);

            avatarReachedDestinationSignal.AddListener(OnAvatarReachDestination);

            _panelAnimController.OnToggleAnimCompleteEvent += HandleOnToggleAnimCompleteEvent;
            inventoryItemList.itemRemovedEvent += InventoryItemList_itemRemovedEvent;
            inventoryItemList.refreshDataRequestEvent += InventoryItemList_refreshDataRequestEvent;
            if(borrowInfoPanel != null) {
                borrowInfoPanel.ExtendEvent += BorrowInfoPanel_ExtendEvent;
            }
        }

        /// <summary>
        /// Extending a borrow, a refresh request and an item removal all rebuild the current
        /// category; the id argument is not used.
        /// </summary>
        void BorrowInfoPanel_ExtendEvent (string id) 
        {
            RefreshItemsList();
        }

        void InventoryItemList_refreshDataRequestEvent (string obj) 
        {
            RefreshItemsList();
        }

        void InventoryItemList_itemRemovedEvent (string obj) 
        {
            RefreshItemsList();
        }

        private void OnItemExpired (List<string> expiredItemIds) 
        {
            RefreshItemsList();
        }

        /// <summary>
        /// Only the open completion counts. Closing is handled in OnToggleCloset, which clears the
        /// flag.
        /// </summary>
        private void HandleOnToggleAnimCompleteEvent(bool open)
        {
            if (open)
            {
                _isPanelReady = true;

                if (_isAvatarInPlace)
                {
                    FinishLoading();
                }
            }
        }

        protected override void RemoveListeners()
        {
            inventoryItemList.ToggleSelectedEvent -= OnItemSelected;
            inventoryItemList.ToggleUnSelectedEvent -= OnItemUnSelected;

            outfitItemAddedSignal.RemoveListener(OnOutfitItemAdded);
            burnClosetSignal.RemoveListener(OnBurnCloset);
            innerPopupToggleSignal.RemoveListener(OnToggleCloset);

            avatarReachedDestinationSignal.RemoveListener(OnAvatarReachDestination);

            _panelAnimController.OnToggleAnimCompleteEvent -= HandleOnToggleAnimCompleteEvent;
            inventoryItemList.itemRemovedEvent -= InventoryItemList_itemRemovedEvent;
            inventoryItemList.refreshDataRequestEvent -= InventoryItemList_refreshDataRequestEvent;
            if(borrowInfoPanel != null) {
                borrowInfoPanel.ExtendEvent -= BorrowInfoPanel_ExtendEvent;
            }

        }

        private void OnAvatarReachDestination()
        {
            _isAvatarInPlace = true;

            if (_isPanelReady)
            {
                FinishLoading();
            }
        }

        private void OnToggleCloset(bool isOpen, Vector3 panelPos)
        {
            if(borrowInfoPanel != null) {
                borrowInfoPanel.Hide();
            }

            Debug.Log(string.Format("OnToggleCloset isOpen = {0}", isOpen.ToString()));

            if (isOpen)
            {
                inventoryItemList.AllowSwitchOff = !partyCreateService.IsWaitingForOutfit;

                ShowLoading(true);

                UpdateUndressAllButton();

                bool isWearingCompleteOutfit = outfitStateModel.IsDressedForOutside();
                ToggleGoShoppingButton(isWearingCompleteOutfit);

                // Either start the avatar walk, whose arrival signal sets the flag later, or mark
                // the avatar in place now and pan the camera, so that only the panel animation
                // remains to wait for.
                if (UseAvatars)
                {
                    _isAvatarInPlace = false;
                    waitForAvatarWalk.Dispatch();    
                }
                else
                {
                    _isAvatarInPlace = true;
                    AdjustCamera();
                }
                

                // Entering the closet while a party outfit is awaited removes borrowed items from
                // the worn outfit.
                if (partyCreateService.IsWaitingForOutfit)
                {
                    outfitStateModel.RemoveBorrowedItems(true);
                }
            }
            else
            {
                // Clearing _isPanelReady means any SetItemsList call made while the panel is
                // closed only stores the category until the next open finishes.
                showAvatarRotateSignal.Dispatch(false);
                _isPanelReady = false;
            }
        }

        /// <summary>
        /// Does nothing if no loading animation is assigned. While loading it hides the bottom bar
        /// and the scroll list. When loading ends, go-shopping and undress-all reappear only if the
        /// first tutorial is not active.
        /// </summary>
        private void ShowLoading(bool show)
        {
            if (loadingAnim == null)
            {
                return;
            }

			uiButtonGoShopping.gameObject.SetActive(!show && !this.tutorialStateModel.IsFirstTutorialActive);
            uiButtonUndressAll.gameObject.SetActive(!show && !this.tutorialStateModel.IsFirstTutorialActive);

            bottomButtons.SetActive(!show);
            scrollObj.SetActive(!show);
            loadingAnim.SetActive(show);
        }

        private void FinishLoading()
        {
            ShowLoading(false);
            // The rotate control appears only after loading, and the list is rebuilt only if a
            // category was already chosen.
            showAvatarRotateSignal.Dispatch(true);

            if (!string.IsNullOrEmpty(_categoryId))
            {
                RefreshItemsList();
            }
        }

        /// <summary>
        /// If the panel is not ready, only the category is stored, and FinishLoading lists it
        /// later.
        /// </summary>
        public void SetItemsList(string categoryId)
        {
            _categoryId = categoryId;

            if (_isPanelReady)
            {
                RefreshItemsList();
            }
        }

        /// <summary>
        /// Lists the category's items in ascending order of expiry time left, so the item expiring
        /// soonest comes first (times 30, 0, 5 become 0, 5, 30). The worn item of the category is
        /// passed as the selected one. The borrow panel is shown for a worn item the player does
        /// not own, but only outside party mode and once the panel is ready.
        /// </summary>
        private void RefreshItemsList()
        {
            var useCompleteOutfits = !partyCreateService.IsWaitingForOutfit;
            var sortedItems = inventoryStateModel.GetItemsOfCategory(_categoryId, useCompleteOutfits).OrderBy( item => inventoryStateModel.GetExpiryTimeLeft(item) ).ToList();
            List<InventoryCellData> items = sortedItems.Select(item => CreateInventoryCellData(item)).ToList();
            OutfitItemData currentItemInCategory = outfitStateModel.GetItemOfCategory(_categoryId, useCompleteOutfits);

            if (currentItemInCategory != null)
            {
                inventoryItemList.SetItems(items, currentItemInCategory.id, false);

                if(borrowInfoPanel != null) {
                    if ((useCompleteOutfits) && (_isPanelReady) && (!inventoryStateModel.HasOwnedItem(currentItemInCategory.id))) { 
                        borrowInfoPanel.Show(currentItemInCategory.id);
                    }
                }
            }
            else
            {
                // With nothing worn in this category, the borrow panel is hidden, again only
                // outside party mode and once the panel is ready.
                if (_isPanelReady)
                {
                    if ((useCompleteOutfits) && (borrowInfoPanel != null)) { 
                        borrowInfoPanel.Hide();
                    }
                }

                inventoryItemList.SetItems(items);
            }
        }

        /// <summary>
        /// Own-closet cells keep both flags false and the status empty; only ownership varies from
        /// cell to cell.
        /// </summary>
        private InventoryCellData CreateInventoryCellData(InventoryItemData item)
        {
            bool owned = inventoryStateModel.HasOwnedItem(item.id);

            return new InventoryCellData(item, false, false, owned, string.Empty);
        }

        /// <summary>
        /// The item data is looked up among complete outfits in either mode, but it is used only
        /// outside party mode.
        /// </summary>
        private void OnItemSelected(InventoryItemView item)
        {
            bool isWaitingForOutfit = partyCreateService.IsWaitingForOutfit;

            InventoryItemData data = inventoryStateModel.GetItemsOfCategory(_categoryId, true).FirstOrDefault(i => i.id == item.GetId());

            // In party mode the selection goes only to the party signal. Otherwise go-shopping is
            // enabled when the item would complete an outfit, the item is dispatched as selected,
            // and the borrow panel is shown for items that are not the player's.
            if (isWaitingForOutfit)
            {
                itemSelectedForPartySignal.Dispatch(item.GetId());
            }
            else
            {
                ToggleGoShoppingButton(outfitStateModel.WillCurrentItemCompleteOutfit(data));
                itemSelectedSignal.Dispatch(item.GetId(), DisableUndressButton);

                if(borrowInfoPanel != null) {
                    if (!item.GetData().isMyItem) {                        
                        borrowInfoPanel.Show(item.GetId());
                    } else {
                        borrowInfoPanel.Hide();
                    }
                }
            }

            // Runs in both modes because a selection may change whether the avatar is naked.
            UpdateUndressAllButton();
        }

        private void OnItemUnSelected(InventoryItemView item)
        {
            bool isWaitingForOutfit = partyCreateService.IsWaitingForOutfit;

            // Sends the party flag with the id, so listeners can tell a party-mode unselect from a
            // normal one.
            itemUnSelectedSignal.Dispatch(item.GetId(), isWaitingForOutfit);
            if(borrowInfoPanel != null) {
                borrowInfoPanel.Hide();
            }

            UpdateUndressAllButton();
        }

        private void UpdateUndressAllButton()
        {
            // Example: a naked avatar, or DisableUndressButton set to true, leaves the button
            // non-interactable.
            if (outfitStateModel.IsNaked() || DisableUndressButton)
            {
                uiButtonUndressAll.interactable = false;
            }
            else
            {
                uiButtonUndressAll.interactable = true;
            }
        }

        private void ToggleGoShoppingButton(bool active)
        {
            if (uiButtonGoShopping != null)
            {
                uiButtonGoShopping.interactable = active;
            }
        }

        /// <summary>
        /// Clears the list's selection before dispatching, then disables the button directly
        /// instead of waiting for the outfit model to change.
        /// </summary>
        public void UndressAll()
        {
            inventoryItemList.ResetSelected();
            undressAllSignal.Dispatch();
            uiButtonUndressAll.interactable = false;
        }

        private void OnOutfitItemAdded(InventoryItemData data)
        {
            // Only items added to the shown category trigger a reload, and going through
            // SetItemsList defers it until the panel is ready.
            if (data.GetConfig().itemProperty.categoryId == _categoryId)
            {
                SetItemsList(_categoryId);
            }
        }

        private void OnBurnCloset()
        {
            SetItemsList(_categoryId);
        }

        /// <summary>
        /// Used when avatars are off. It takes the first AvatarHolder-tagged object that has a
        /// LocalAvatarZone and aims 1.4 units to its right. The camera is tweened only if the main
        /// camera has no AvatarPositioning. Example: a holder at x = 2 gives 3.4, which is clamped
        /// to 3 when the boundaries are 0 to 3, then reached over 0.5 s.
        /// </summary>
        private void AdjustCamera()
        {
            GameObject[] avatarHolders = GameObject.FindGameObjectsWithTag("AvatarHolder");
            GameObject leftAvatarHolder = null;

            if(avatarHolders.Length == 0)
            {
                Debug.LogWarning("AdjustCamera : Could not find AvatarHolder");
                return;
            }
            
            for(int i = 0; i < avatarHolders.Length; i++)
            {
                if(avatarHolders[i].GetComponent<LocalAvatarZone>() != null)
                {
                    leftAvatarHolder = avatarHolders[i];
                    break;
                }
            }

            if(leftAvatarHolder == null)
            {
                Debug.LogWarning("AdjustCamera : Could not find AvatarHolder of the Player");
                return;
            }
			
            float avatarX = leftAvatarHolder.transform.position.x + 1.4f;

            AvatarPositioning avatarPositioning = Camera.main.GetComponent<AvatarPositioning>();
            if(avatarPositioning == null)
            {
                // Any running camera tween is cancelled before the new target is worked out, and
                // again just before the new tween starts.
                LeanTween.cancel(Camera.main.gameObject);
                    
                FixCameraToBoundaries f = UnityEngine.Object.FindObjectOfType<FixCameraToBoundaries>();
                if(f)
                {
                    avatarX = Mathf.Max(f.GetLeftMostCameraPosition(),avatarX);
                    avatarX = Mathf.Min(f.GetRightMostCameraPosition(),avatarX);
                }

                LeanTween.cancel(Camera.main.gameObject);
                LeanTween.moveLocalX(Camera.main.gameObject, avatarX, 0.5f).setEase(LeanTweenType.easeInOutSine);
            }
        }
    }
}
