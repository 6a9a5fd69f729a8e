/*
 * Shows an expired borrowed item, identified by the string passed to SetData, with its thumbnail
 * and a price for extending the borrow read from the visit config (defaults 5 hours, 2 Diamonds).
 * Continue marks the item as displayed, dispatches an Expired result and closes the modal. Extend
 * either opens the store for the cost's currency, if the player cannot afford it, or dispatches
 * the extension and closes. SetData must run before either button is used, since both handlers
 * rely on the item id and data it loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class BorrowExpiredModal : BaseModalView, IModalDataReciver<string>
    {
        public const string PATH = "Visit/BorrowExpiredModal";

        [Inject]
        public ItemExpiredResultSignal itemExpiredResultSignal { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public VisitParameterConfigModel visitParameterConfigModel { get; set; }

        [Inject]
        public OpenStoreSignal openStoreSignal { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public ExtendBorrowSignal extendBorrowSignal { get; set; }

        public Text uiTitle;
        public Text uiMessage;
        public Button extendButton;
        public Text extendButtonText;
        public Button okButton;
        public CostBoxView extendCostView;
        public Transform thumbnailHolder;

        /// <summary>
        /// Built once in UpdateItemExtensionViews and reused by OnExtend, so the price shown is the
        /// same one checked and dispatched.
        /// </summary>
        private CostData _extendCost;
        private string _expiredItemId;
        private float _extendTimeInHours;
        private InventoryItemData _data;

        protected override void AddListeners()
        {
            base.AddListeners();
            extendButton.onClick.AddListener(OnExtend);
            okButton.onClick.AddListener(OnContinue);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            extendButton.onClick.RemoveListener(OnExtend);
            okButton.onClick.RemoveListener(OnContinue);
        }

        public void SetData(string data)
        {
            _expiredItemId = data;
            _data = inventoryStateModel.GetItem(_expiredItemId, true);

            UpdateItemExtensionViews();
            SetThumbnail();
        }

        void UpdateItemExtensionViews()
        {
            // The config value is an int stored in a float, so the default label reads "Extend for
            // 5h".
            _extendTimeInHours = visitParameterConfigModel.GetInt("BorrowedItemExtendTime", 5);
            int extendPrice = visitParameterConfigModel.GetInt("BorrowedItemExtendPrice", 2);
            string extendCurrency = visitParameterConfigModel.GetString("BorrowedItemExtendCurrency", "Diamonds");
            _extendCost = new CostData(extendCurrency, extendPrice);
            extendCostView.SetData(_extendCost);
            extendButtonText.text = "Extend for " + _extendTimeInHours + "h";
        }

        void SetThumbnail()
        {
            var resource = GameApplication.Instance.AssetManager.GetResource<GameObject>(_data.GetConfig().itemProperty.GetAssetThumb());
            var thumb = Instantiate(resource);
            thumb.transform.SetParent(thumbnailHolder, false);
        }

        void OnContinue()
        {
            // The item is marked as displayed before the Expired result goes out.
            inventoryStateModel.MarkItemsAsDisplayed(new List<string> { _expiredItemId });
            itemExpiredResultSignal.Dispatch(_expiredItemId, ExpiryResult.Expired);
            CloseModalView();
        }

        void OnExtend()
        {
            // Disabling first stops a second click from dispatching the extension again before the
            // modal closes; in the store branch the modal stays open with the button still
            // disabled.
            extendButton.interactable = false;
            if (!currencyStateModel.CanPlayerAffordCost(_extendCost))
            {
                // The store gets the currency type, a reason label, the item id and the item's
                // config name.
                openStoreSignal.Dispatch(new OpenStoreData(_extendCost.type, "extend borrowed item", _expiredItemId, _data.GetConfig().name));
            }
            else
            {
                extendBorrowSignal.Dispatch(_data, _extendCost, _extendTimeInHours);
                CloseModalView();
            }
        }
    }
}
