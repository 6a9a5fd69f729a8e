/*
 * Drives the price-tag popup for a shop outfit item. Opening fills in name, price and style
 * points, and shows buy, sold-out or locked from the config, inventory and player models. It then
 * loads a thumbnail asynchronously from an asset cache while the avatar previews the item. The
 * loading indicator stays up until the icon has arrived and the outfit is either on the doll or
 * already owned. An open request that arrives while a tag is shown closes the panel and queues the
 * id in _nextId; that id opens when the close animation finishes. Background clicks and drags
 * close the tag unless such a switch is pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TabTale.AssetManagement;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
    public class ShopTagView : GameView
    {

        public Text nameTxt;
        public GameObject icon;
        public Button buyBtn;
        public Button discountBtn;
        public GameObject soldout;
        public PriceUI price;
        public Text stylePointsTxt;
        public GameObject lockedPanel;
        public Text lockedTxt;
        public GameObject loading;

        /// <summary>
        /// Id queued while the panel animates closed. Empty means no switch is pending, which is
        /// also the condition TryClose needs before it acts.
        /// </summary>
        private string _nextId = string.Empty;
        private string _id;

        [Inject]
        public BgDownSignal bgClickedSignal { get; set; }
        [Inject]
        public DragChangedSignal dragChangedSignal { get; set; }
        [Inject]
        public OutfitItemConfigModel outfitItemConfigModel { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public OutfitItemBuySignal outfitItemBuySignal { get; set; }
        [Inject]
        public OpenShopPriceTagSignal openTagSignal { get; set; }
        [Inject]
        public BackToCurrentOutfitSignal backToCurrentOutfitSiganl { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel { get; set; }
        [Inject]
        public RankConfigModel rankConfigModel { get; set; }
        [Inject]
        public WaitForAvatarInDestination waitForAvatarWalk { get; set; }
        [Inject]
        public AvatarReachedDestinationSignal endAvatarWalk { get; set; }
        [Inject]
        public OutfitItemPreviewSignal previewSignal { get; set; }
        [Inject]
        public OutfitItemSetToDollSignal outfitItemSetToDollSignal { get; set; }
        [Inject]
        public IAssetManager assetManager { get; set; }
        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }
        [Inject]
        public ShowAvatarRotateSignal showAvatarRotateSignal {get ; set; }

        InnerPopUpOpenClose _popup;
        bool _isOpen;
        bool _playerHasItem;
        /// <summary>
        /// _iconLoaded and _outfitLoaded are the two conditions CheckLoadComplete waits for; Close
        /// resets both.
        /// </summary>
        bool _iconLoaded;
        bool _outfitLoaded;
        /// <summary>
        /// Read only in OnRegister when the cache is created, so later changes have no effect on
        /// it.
        /// </summary>
        public int cacheSize = 20;

        /// <summary>
        /// Latest requested thumbnail path. Cache responses for any other key are not displayed.
        /// </summary>
        string _currentIconPath = string.Empty;
        IRequest<string, GameObject> _iconRequest;
        /// <summary>
        /// Prefab last delivered by the cache, kept so reopening with the same path can reuse it.
        /// It is released back to the cache before a different path is requested.
        /// </summary>
        GameObject _lastResult;
        IAssetCache _cache;
        /// <summary>
        /// Instantiated copy of _lastResult parented under icon; it is destroyed before a
        /// replacement is created.
        /// </summary>
        GameObject _thumbGameObject;

        protected override void Awake()
        {
            // The popup is fetched before base.Awake, and AddListeners and RemoveListeners
            // dereference it.
            _popup = base.GetComponent<InnerPopUpOpenClose>();
            base.Awake();
        }

        protected override void OnRegister()
        {
            base.OnRegister();
            _cache = assetManager.GetCache(cacheSize);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            openTagSignal.AddListener(OnOpenTag);
            bgClickedSignal.AddListener(OnBgClicked);
            dragChangedSignal.AddListener(OnDragChange);
            outfitItemSetToDollSignal.AddListener(OnOutfitItemSetToDoll);
            _popup.OnToggleAnimCompleteEvent += OnTogglePanelAnimComplete;
        }

        protected override void OnDestroy()
        {
            // Detaches and cancels any in-flight icon request before the view is destroyed.
            ResetRequest();
            base.OnDestroy();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            openTagSignal.RemoveListener(OnOpenTag);
            bgClickedSignal.RemoveListener(OnBgClicked);
            dragChangedSignal.RemoveListener(OnDragChange);
            outfitItemSetToDollSignal.RemoveListener(OnOutfitItemSetToDoll);
            _popup.OnToggleAnimCompleteEvent -= OnTogglePanelAnimComplete;
            // endAvatarWalk is subscribed only in SendItemPreview; removing it here covers a
            // preview still waiting when the view unregisters.
            endAvatarWalk.RemoveListener(OnAvatarInPlace);
        }

        private void OnBgClicked(bool isDrag)
        {
            TryClose();
        }

        private void OnDragChange(bool isDrag)
        {
            if (isDrag)
                TryClose();
        }

        /// <summary>
        /// Closes only when a tag is open and no switch is queued. While _nextId is set, the panel
        /// is already closing toward the next item.
        /// </summary>
        private void TryClose()
        {
            if (_isOpen && string.IsNullOrEmpty(_nextId))
                Close();
        }

        /// <summary>
        /// If a tag is open, the request is deferred. Avatar rotation is turned off, and the panel
        /// is closed only if it is not already closing toward another id. The newest id then
        /// overwrites _nextId. Example: with A open, tapping B and then C before the close finishes
        /// opens only C.
        /// </summary>
        public void OnOpenTag(string itemId)
        {
            if (_isOpen)
            {
                showAvatarRotateSignal.Dispatch(false);
                if (string.IsNullOrEmpty(_nextId))
                    _popup.ClosePanel();

                _nextId = itemId;
                return;
            }
            OpenTag(itemId);
        }

        private void OpenTag(string id)
        {
            _iconLoaded = false;
            // Keeps _outfitLoaded only when reopening the same id whose outfit was already on the
            // doll, for example A tapped again while A is open. Any other id must wait for a new
            // OutfitItemSetToDoll.
            if (id == this._id && _outfitLoaded)
                _outfitLoaded = true;
            else
                _outfitLoaded = false;

            _isOpen = true;
            this._id = id;
            // Ownership is read before UpdateFromModel, which picks the sold-out state from it.
            // CheckLoadComplete also treats owned items as not needing the outfit preview.
            _playerHasItem = inventoryStateModel.HasOwnedItem(_id);
            icon.SetActive(false);
            loading.SetActive(true);
            // Outside the tutorial, buying stays disabled until CheckLoadComplete. During the
            // tutorial the button's interactable state is left as it was.
            if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
                buyBtn.interactable = false;
            UpdateFromModel();
            // The preview does not start here but in OnTogglePanelAnimComplete once the open
            // animation ends.
            _popup.OpenPanel(false);
        }
        private void SendItemPreview()
        {
            // Subscribes before dispatching, so a reply that arrives during Dispatch still reaches
            // OnAvatarInPlace, which unsubscribes itself.
            endAvatarWalk.AddListener(OnAvatarInPlace);
            waitForAvatarWalk.Dispatch();
        }

        private void OnAvatarInPlace()
        {
            endAvatarWalk.RemoveListener(OnAvatarInPlace);
            previewSignal.Dispatch(new List<string> { _id });
        }

        private void OnOutfitItemSetToDoll(OutfitItemData data)
        {
            // Ignores other items while a tag has an id. After Close empties _id, any item marks
            // the outfit loaded.
            if (!string.IsNullOrEmpty(_id) && data.id != _id)
                return;

            _outfitLoaded = true;
            CheckLoadComplete();
        }

        /// <summary>
        /// Needs the icon plus either the outfit on the doll or ownership. It can run several times
        /// per open, and each passing call repeats the same UI changes and the rotate dispatch.
        /// </summary>
        private void CheckLoadComplete()
        {
            if ((_outfitLoaded || _playerHasItem) && _iconLoaded)
            {
                loading.SetActive(false);
                icon.SetActive(true);
                if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
                    buyBtn.interactable = true;
                showAvatarRotateSignal.Dispatch(true);
            }
        }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        private void OnTogglePanelAnimComplete(bool isOpen)
        {
            // Close animation finished: clear the open flag and open the queued id, if any.
            // _nextId is emptied only after OpenTag returns.
            if (!isOpen)
            {
                _isOpen = false;
                if (!string.IsNullOrEmpty(_nextId))
                {
                    OpenTag(_nextId);
                    _nextId = string.Empty;
                }
            }
            else
            {
                // Open animation finished: an item already worn needs no preview and counts as
                // loaded; otherwise the avatar walk and preview begin.
                if (outfitStateModel.IsWearingItem(_id))
                {
                    _outfitLoaded = true;
                    CheckLoadComplete();
                }
                else
                {
                    SendItemPreview();
                }
            }
        }

        private void UpdateFromModel()
        {
            discountBtn.gameObject.SetActive(false);
            OutfitItemConfigData outfitItemConfigData = outfitItemConfigModel.GetConfig(_id, true);

            // A missing config is logged and the method returns before SetIcon. The previous texts
            // stay on screen and the loading indicator stays up, because no icon will arrive.
            if (outfitItemConfigData == null)
            {
                Logger.LogError(LoggerModules.CityGirl, "OnOpenTag item " + _id + " not found");
                return;
            }
            nameTxt.text = outfitItemConfigData.name;
            // Starts the asynchronous thumbnail load; the result lands in OnIcon.
            SetIcon(outfitItemConfigData.itemProperty.GetAssetThumb());
            price.SetValue(outfitItemConfigData.costs);
            stylePointsTxt.text = outfitItemConfigData.ratePoints.ToString();

            // Three states: an owned item shows sold-out; an unmet restriction shows the lock
            // panel; otherwise buy is shown, except during the first tutorial, where the discount
            // button replaces it.
            if (_playerHasItem)
            {
                buyBtn.gameObject.SetActive(false);
                soldout.SetActive(true);
                lockedPanel.SetActive(false);
            }
            else
            {
                // A null result is treated as nothing blocking the purchase.
                RestrictionData restrictionDataLimitingRestriction = playerStateModel.GetLimitingRestriction(outfitItemConfigData.restrictions);
                if (restrictionDataLimitingRestriction != null)
                {
                    buyBtn.gameObject.SetActive(false);
                    soldout.SetActive(false);
                    lockedPanel.SetActive(true);

                    // A "Level" restriction shows its raw value. Any other type is looked up as a
                    // rank and shown by its configured name.
                    if (restrictionDataLimitingRestriction.type == "Level")
                        lockedTxt.text = "Level " + restrictionDataLimitingRestriction.value;
                    else
                        lockedTxt.text = "Rank " + rankConfigModel.GetRankConfig(restrictionDataLimitingRestriction.value).name;
                }
                else
                {
                    if (!tutorialStateModel.IsFirstTutorialActive)
                        buyBtn.gameObject.SetActive(true);
                    else
                    {
                        buyBtn.gameObject.SetActive(false);
                        discountBtn.gameObject.SetActive(true);
                    }
                    soldout.SetActive(false);
                    lockedPanel.SetActive(false);
                }
            }
        }

        private void OnIcon(GameObject result)
        {
            // A null result only drops the request. _iconLoaded stays false, so loading remains
            // visible.
            if (result == null)
            {
                ResetRequest();
                return;
            }
            _lastResult = result;
            // The icon is marked loaded before the thumbnail is instantiated, so CheckLoadComplete
            // may reveal icon while it still holds the previous children.
            _iconLoaded = true;
            CheckLoadComplete();
            if (_thumbGameObject != null)
                GameObject.DestroyObject(_thumbGameObject);

            _thumbGameObject = GameObject.Instantiate(result);
            if (_thumbGameObject != null)
            {
                if(icon != null)
                {
                    icon.transform.RemoveAllChildren();
                    RectTransform rt = _thumbGameObject.transform as RectTransform;
                    // Anchors span the whole parent rect so the thumbnail stretches with icon.
                    rt.anchorMax = new Vector2(1, 1);
                    rt.anchorMin = new Vector2(0, 0);
                    rt.SetSize(new Vector2(0, 0));
                    // worldPositionStays is false so the local anchors and size set above are kept
                    // under the new parent.
                    _thumbGameObject.transform.SetParent(icon.transform, false);
                }
            }
            else
                Logger.LogWarning(LoggerModules.AssetManager, string.Format("unable to fetch sprite {0}", _currentIconPath));

            // When SetIcon reuses _lastResult, no request is pending and this does nothing.
            ResetRequest();
        }

        private void OnIcon(IRequest<string, GameObject> sender, GameObject sprite)
        {
            // A response for a key other than the current path is discarded, and the current path
            // is requested again instead of showing stale art.
            if (sender.Key != _currentIconPath)
                SetIcon(_currentIconPath);
            else
                OnIcon(sprite);
        }

        private void ResetRequest()
        {
            // Detaches the listener, cancels and forgets the request; it does nothing when none is
            // pending.
            if (_iconRequest != null)
            {
                _iconRequest.RemoveListener(OnIcon);
                _iconRequest.Cancel();
                _iconRequest = null;
            }
        }

        private void SetIcon(string path)
        {
            try
            {
                ResetRequest();
                // Same path with a cached prefab: reuse it immediately without asking the cache
                // again.
                if (_currentIconPath == path && _lastResult != null)
                {
                    OnIcon(_lastResult);
                    return;
                }
                icon.transform.RemoveAllChildren();
                if (_thumbGameObject)
                {
                    GameObject.DestroyObject(_thumbGameObject);
                    Resources.UnloadUnusedAssets();
                }

                _currentIconPath = path;
                if (_lastResult != null)
                {
                    // The old prefab goes back to the cache before the new request is made.
                    _cache.Release(_lastResult);
                    _lastResult = null;
                }
                _iconRequest = _cache.RequestAsset<GameObject>(path);
                _iconRequest.AddListener(OnIcon);
            }
            catch (Exception e)
            {
                Logger.LogError(LoggerModules.CityGirl, string.Format("exception setting icon {0} on shopTagBiew {1}: {2}\n{3}", path, name, e.Message, e.StackTrace));
                ResetRequest();
            }
        }

        public void OnBuyClick()
        {
            // Dispatches before Close, which empties _id.
            outfitItemBuySignal.Dispatch(_id);
            Close();
        }

        public void Close()
        {
            // Emptying _id lets OnOutfitItemSetToDoll accept any item until the next OpenTag.
            // _nextId is not touched here.
            _id = string.Empty;
            ResetRequest();
            showAvatarRotateSignal.Dispatch(false);
            _iconLoaded = false;
            _outfitLoaded = false;
            // Drops a preview still waiting for the avatar, so it cannot fire after the tag is
            // gone.
            endAvatarWalk.RemoveListener(OnAvatarInPlace);
            _popup.ClosePanel();
            backToCurrentOutfitSiganl.Dispatch();
        }
    }
}
