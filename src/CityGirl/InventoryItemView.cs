/*
 * Displays one inventory cell and drives its borrow flow. SetData stores the cell data, requests
 * the icon prefab asynchronously and derives a State from the visiting and ownership flags; that
 * State then chooses which borrow sub-views are shown and the background colour. When visiting,
 * toggling the cell on shows a borrow offer (dispatching a preview borrow request if borrowing is
 * allowed), toggling it off hides the offer, and the borrow button dispatches the real request.
 * For items not owned by the player, a countdown runs to their expiry; at expiry the view
 * dispatches an expiry signal and waits for the matching result, which can start a disappear
 * animation that ends in itemRemovedEvent.
 */
using TabTale.AssetManagement;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    /// <summary>
    /// The id copied in SetData is what Identify compares, and that comparison filters the shared
    /// expiry-result signal down to this cell.
    /// </summary>
    public class InventoryItemView : GameView, IIdentifiable<string>, IGenericListData<InventoryCellData>
    {
        private const string OFFER_BORROW_TRIGGER_ID = "OfferBorrow";
        private const string OWNED_TRIGGERE_ID = "ItemOwned";

        /// <summary>
        /// Normal and Expired hide both borrow sub-views and Borrowed shows the countdown.
        /// OfferBorrow is entered only from ShowOfferBorrow and has no branch in SetViewsByState.
        /// </summary>
        public enum State
        {
            Normal,
            OfferBorrow,
            Borrowed,
            Expired
        }

        [Inject]
        public ServerTimeService serverTimeService { get; set; }

        [Inject]
        public BorrowItemRequestSignal borrowItemSignal { get; set; }


        [Inject]
        public ItemExpiredSignal itemExpiredSignal { get; set; }

        [Inject]
        public ItemExpiredResultSignal itemExpiredResultSignal { get; set; }

        /// <summary>
        /// The empty default delegates let these events be raised without null checks.
        /// </summary>
        public event System.Action<string> itemRemovedEvent = delegate { };
        public event System.Action<string> refreshDataRequestEvent = delegate { };
        public event System.Action<string, bool> itemExpandedToggleEvent = delegate { };

        #region IGenericListItem implementation

        /// <summary>
        /// This must run before any toggle or button handler, because those handlers read _data.
        /// The item's config is dereferenced directly, so it has to exist for the item id.
        /// </summary>
        public void SetData(InventoryCellData cellData)
        {
            _data = cellData;
            OutfitItemConfigData config = cellData.itemData.GetConfig();

            _id = cellData.itemData.id;

            SetIcon(config.itemProperty.GetAssetThumb());


            styleTxt.text = config.ratePoints.ToString();

            RefreshViews();
        }


        #endregion

        public InventoryCellData GetData()
        {
            return _data;
        }

        private void RefreshViews()
        {
            SetStateByData(_data);
            SetViewsByState();
        }

        /// <summary>
        /// Only an item that is neither visited nor owned (a cloned friend's item) can become
        /// Borrowed or Expired. If its expiry has already passed when the view refreshes, it goes
        /// straight to SetExpired.
        /// </summary>
        private void SetStateByData(InventoryCellData cellData)
        {
            if (cellData.isVisiting)
            {
                //when visiting a person
                state = State.Normal;
            }
            else
            {
                //this is either my inventory or my friend's inventory (that I'm visiting).
                if (cellData.isMyItem)
                {
                    //My inventory
                    state = State.Normal;
                }
                else
                {
                    //friend's data (friend cloned inventory)

                    bool expired = serverTimeService.IsTimeExpired(cellData.itemData.expiry, 0);
                    if (expired)
                    {
                        SetExpired();
                    }
                    else
                    {
                        state = State.Borrowed;
                    }
                }
            }
        }

        /// <summary>
        /// The listener is added before the dispatch so that a result delivered synchronously
        /// during Dispatch still reaches this view.
        /// </summary>
        private void SetExpired()
        {
            state = State.Expired;
            itemExpiredResultSignal.AddListener(HandleItemExpiredResult);
            itemExpiredSignal.Dispatch(_data.itemData.id);
        }

        /// <summary>
        /// The Animator is optional here; without one, no Disappear trigger is set.
        /// </summary>
        private void SetDisappearAnimation()
        {
            Animator animator = this.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Disappear");
            }
        }

        /// <summary>
        /// Every cell waiting on an expiry shares this result signal, so results for other ids are
        /// ignored and the listener stays until this cell's own id arrives. Expired starts the
        /// disappear animation, Extended asks the owner to reload this id's data, and Bought
        /// changes nothing here.
        /// </summary>
        private void HandleItemExpiredResult(string id, ExpiryResult result)
        {
            if (!Identify(id))
            {
                return;
            }

            itemExpiredResultSignal.RemoveListener(HandleItemExpiredResult);

            switch (result)
            {
                case (ExpiryResult.Expired):
                    //need to disappear animation, so it's already removed when we return here
                    SetDisappearAnimation();
                    break;

                case (ExpiryResult.Extended):
                    refreshDataRequestEvent(GetId());
                    break;

                case (ExpiryResult.Bought):
                    break;
            }
        }

        private void SetViewsByState()
        {
            switch (state)
            {
                case (State.Normal):
                    borrowOfferView.SetActiveSafe(false);
                    borrowedView.SetActiveSafe(false);

                    //we mark disabled bg color only in visiting mode, when we can't borrow
                    if (!_data.isVisiting || _data.canBorrow)
                    {
                        imgBackground.color = Color.white;
                    }
                    else
                    {
                        imgBackground.color = disabledBgColor;
                    }

                    break;

                case (State.Borrowed):
                    borrowOfferView.SetActiveSafe(false);
                    borrowedView.SetActiveSafe(true);

                    // When the countdown ends, the handler unsubscribes itself and marks the item
                    // expired.
                    borrowTimeLeft.OnTimerEndEvent += BorrowTimeLeft_OnTimerEndEvent;
                    borrowTimeLeft.StartTimer(_data.itemData.expiry);


                    //Designer wanted color to not change for borrowed item, in clone mode only
                    imgBackground.color = Color.white;

                    break;

                case (State.Expired):
                    borrowOfferView.SetActiveSafe(false);
                    borrowedView.SetActiveSafe(false);

                    //showing normal background color
                    imgBackground.color = Color.white;
                    break;
            }
        }

        /// <summary>
        /// Acts only in visiting mode. Turning the toggle on moves Normal to OfferBorrow, and
        /// turning it off moves OfferBorrow back to Normal; every other combination is ignored.
        /// </summary>
        public void OnToggleValueChanged(bool isOn)
        {
            if (_data.isVisiting)
            {
                if (isOn && state == State.Normal)
                {
                    ShowOfferBorrow();
                }
                else
                {
                    if (!isOn && state == State.OfferBorrow)
                    {
                        HideBorrowedView();
                    }
                }
            }
        }


        private void BorrowTimeLeft_OnTimerEndEvent()
        {
            borrowTimeLeft.OnTimerEndEvent -= BorrowTimeLeft_OnTimerEndEvent;
            SetExpired();
        }

        /// <summary>
        /// Requires canBorrow. It closes the offer first and then sends a non-preview borrow
        /// request that carries the item id and the owner id.
        /// </summary>
        public void OnBorrowButtonPressed()
        {
            bool canAct = _data.canBorrow;
            if (canAct)
            {
                HideBorrowedView();

                BorrowData borrowData = CreateBorrowData(false);

                borrowItemSignal.Dispatch(borrowData);
            }
        }



        /// <summary>
        /// The state is set to OfferBorrow before the animation so that a later toggle-off
        /// recognises it. With canBorrow, the button reads Borrow and a preview-only request is
        /// dispatched; otherwise the button shows extraInfo. This path, like HideBorrowedView,
        /// assumes an Animator is present.
        /// </summary>
        private void ShowOfferBorrow()
        {

            bool canBorrow = _data.canBorrow;

            //to hide elements of the normal loving state of the item
            state = State.OfferBorrow;

            Animator animator = this.GetComponent<Animator>();
            if (canBorrow)
            {
                borrowButtonText.text = "Borrow";
                animator.SetTrigger(OFFER_BORROW_TRIGGER_ID);

                BorrowData borrowData = CreateBorrowData(true);
                borrowItemSignal.Dispatch(borrowData);
            }
            else
            {
                borrowButtonText.text = _data.extraInfo;
                animator.SetTrigger(OWNED_TRIGGERE_ID);

            }

            itemExpandedToggleEvent(GetId(), true);
            // Becoming the last sibling draws the expanded cell above its neighbours.
            this.transform.SetAsLastSibling();
        }

        private BorrowData CreateBorrowData(bool previewOnly)
        {
            BorrowData borrowData = new BorrowData();

            borrowData.itemId = _data.itemData.id;
            borrowData.ownerId = _data.itemData.owner;
            borrowData.previewOnly = previewOnly;

            return borrowData;
        }

        /// <summary>
        /// Returns the cell from the offer to Normal, both in its animation and in state, and
        /// reports to the list that it has collapsed.
        /// </summary>
        private void HideBorrowedView()
        {
            Animator animator = this.GetComponent<Animator>();
            animator.SetTrigger("Normal");
            state = State.Normal;

            itemExpandedToggleEvent(GetId(), false);
        }


        /// <summary>
        /// Any earlier pending request is dropped first, so only the prefab for the latest path is
        /// instantiated.
        /// </summary>
        private void SetIcon(string path)
        {
            ResetLoader();
            _iconRequest = GameApplication.Instance.AssetManager.RequestAsset<GameObject>(path);
            _iconRequest.AddListener(OnIcon);

        }

        /// <summary>
        /// The request is cleared before the result is checked, so a failed load leaves no listener
        /// behind. On success, the holder's old children are replaced by one new instance.
        /// </summary>
        private void OnIcon(IRequest<string, GameObject> sender, GameObject prefab)
        {
            ResetLoader();

            if (prefab == null)
            {
                Logger.LogError("InventoryItemView", "Can't load icon for request: " + _id);
                return;
            }
            if (thumbnailHolder == null)
            {
                Logger.LogError("InventoryItemView", "OnIcon called on null object for request: " + _id);
                return;
            }

            GameObject go = GameObject.Instantiate(prefab);
            thumbnailHolder.transform.RemoveAllChildren();

            go.transform.SetParent(thumbnailHolder.transform, false);
        }


        /// <summary>
        /// Raises removal for this cell's id, which the list forwards to its own subscribers.
        /// </summary>
        public void OnDisappearAnimationComplete()
        {
            itemRemovedEvent(GetId());
        }

        #region IIdentifiable<string> implementation

        public string GetId()
        {
            return _id;
        }

        public bool Identify(string other)
        {
            return _id == other;
        }

        #endregion

        [Header("References")]
        public GameObject thumbnailHolder;
        public Text styleTxt;


        //borrow
        public GameObject borrowOfferView;
        public GameObject borrowedView;
        public CountDownView borrowTimeLeft;
        public Text borrowButtonText;
        public Button borrowButton;

        public Image imgBackground;

        [Header("Other")]
        public State state;
        /// <summary>
        /// Background colour for cells the visitor is not allowed to borrow.
        /// </summary>
        public Color disabledBgColor = ColorUtils.HexToColor("D5E4FF");

        private string _id;
        private InventoryCellData _data;

        private IRequest<string, GameObject> _iconRequest;

        /// <summary>
        /// Detaching the listener keeps a late icon callback from reaching a view that has been
        /// destroyed or has been given new data.
        /// </summary>
        private void ResetLoader()
        {
            if (_iconRequest != null)
            {
                _iconRequest.RemoveListener(OnIcon);
                _iconRequest = null;
            }
        }

        /// <summary>
        /// Releases the pending icon request before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            ResetLoader();
            base.OnDestroy();
        }
    }
}
