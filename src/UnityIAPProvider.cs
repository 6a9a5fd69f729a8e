/*
 * Wraps Unity IAP behind the billing service interface. InitBilling registers every configured
 * product and starts initialization with this object as the store listener, and Unity answers
 * through OnInitialized or OnInitializeFailed, each reporting through billerInitDoneSignal.
 * PurchaseItem starts a purchase and a coroutine that waits for a bounded time. The purchase then
 * ends through one of three paths: the ProcessPurchase callback with validation, OnPurchaseFailed,
 * or the timeout, and every outcome is sent through purchasedIAPSignal. IsPurchaseInProgress is
 * the shared flag that blocks a second purchase and tells the waiting coroutine to stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TabTale
{
    public class UnityIAPProvider : IStoreListener, IBillingService
    {
        /// <summary>
        /// Filled by dependency injection. Validation success or failure, a validation exception, a
        /// store failure and a timeout all report their PurchaseIAPResult through this signal.
        /// </summary>
        [Inject]
        public PurchaseIAPSignal purchasedIAPSignal { get; set; }

        /// <summary>
        /// Dispatched with NO_ERROR from OnInitialized, or with the mapped error code from
        /// OnInitializeFailed.
        /// </summary>
        [Inject]
        public BillerInitDoneSignal billerInitDoneSignal { get; set; }

        [Inject]
        public TabTale.CityGirl.IAPProductsConfigModel iapConfigModel { get; set; }

        [Inject]
        public ILogger logger { get; set; }

        /// <summary>
        /// Decides whether a store purchase counts as successful. Whether its promise resolves or
        /// rejects, the pending purchase is confirmed afterwards.
        /// </summary>
        [Inject]
        public IReceiptValidator validator { get; set; }

        private const string Tag = "UnityIAPProvider";
        /// <summary>
        /// Assigned only in OnInitialized and null until then. The query methods check
        /// IsInitialised before they touch it.
        /// </summary>
        private IStoreController _storeController;
        private IAppleExtensions _appleExtensions;
        /// <summary>
        /// Taken from GameApplication in InitBilling and used only to run PurchaseCoro.
        /// </summary>
        private ICoroutineFactory _coroutineFactory;
        /// <summary>
        /// Counts one-second waits in PurchaseCoro, so a purchase times out after about 20 seconds.
        /// </summary>
        private int _purchaseTimeoutInSeconds = 20;

        public bool IsInitialised { get; private set; }

        public bool IsPurchaseInProgress { get; private set; }

        public string ErrorDescription { get; private set; }

        /// <summary>
        /// Returns the same value as IsInitialised but logs an error when it is false. The query
        /// methods use it as their guard, so calling one too early leaves a trace in the log.
        /// </summary>
        private bool IsInitialisedWithLogging
        {
            get
            {
                if (!IsInitialised)
                {
                    logger.LogError (Tag, "Attempted to use purchasing api when unity iap is not initialized. check Failed to initialize in the log for more details");
                }
                return IsInitialised;
            }
        }

        /// <summary>
        /// The builder must be fully configured, with the key and all products, before
        /// UnityPurchasing.Initialize is called. Initialize is asynchronous, and its outcome
        /// arrives later through OnInitialized or OnInitializeFailed.
        /// </summary>
        public void InitBilling()
        {
            logger.Log(Tag, "InitBilling");
            var module = StandardPurchasingModule.Instance();
            // Affects only the fake store Unity uses where no real store exists, such as the
            // editor.
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);
            string googlePublicKey = PlatformSettings.Instance.googlePlayPublicKey;
            if (Application.platform == RuntimePlatform.Android && string.IsNullOrEmpty(googlePublicKey))
            {
                logger.LogError(Tag, "Missing google public key");
            }
            // The key is set on every platform, even when it is empty. Only Android logs the
            // missing value, and initialization still goes ahead.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googlePublicKey);
            LoadProducts (builder);
            // Captured before Initialize so it is already available when a purchase starts.
            _coroutineFactory = GameApplication.Instance.CoroutineFactory;
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Called by Unity once the store is ready. From then on, IsInitialised is true and the
        /// controller is available to every other method.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            logger.Log(Tag, "OnInitialized");
            IsInitialised = true;
            _storeController = controller;
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                _appleExtensions = extensions.GetExtension<IAppleExtensions>();
                _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

                // On Apple platforms, restoring can make Unity deliver previously bought products
                // through ProcessPurchase again. The callback here only shows the outcome on the
                // debug view.
                _appleExtensions.RestoreTransactions(result =>
                {
                    if (result)
                    {
                        DebugLoadingView.SetText("restore transactions: "+result);
                    }
                    else{
                        DebugLoadingView.SetText("restore transactions failed: "+result);
                    }
                });
            }
            // Dispatched right after the restore request starts, without waiting for its result.
            billerInitDoneSignal.Dispatch(BillerErrors.NO_ERROR);
        }

        /// <summary>
        /// Each of the three handled reasons stores a readable ErrorDescription, logs it and
        /// dispatches the matching BillerErrors code. IsInitialised stays false, so the query
        /// methods keep returning their empty defaults.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            IsInitialised = false;
            logger.Log(Tag,"Billing Failed to initialize!");
            switch (error)
            {
                case InitializationFailureReason.PurchasingUnavailable:
                    ErrorDescription = "Failed to initialize - Billing disabled!";
                    logger.Log(Tag, ErrorDescription);
                    billerInitDoneSignal.Dispatch(BillerErrors.PURCHASING_UNAVAILABLE);
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    ErrorDescription = "Failed to initialize - No products available for purchase!";
                    logger.LogError(Tag, ErrorDescription);
                    billerInitDoneSignal.Dispatch(BillerErrors.NO_PRODUCTS_AVAILABLE);
                    break;
                case InitializationFailureReason.AppNotKnown:
                    ErrorDescription =
                        " Failed to initialize - Is your App correctly uploaded on the relevant publisher console?";
                    logger.LogError(Tag, ErrorDescription);
                    billerInitDoneSignal.Dispatch(BillerErrors.APP_NOT_KNOWN);
                    break;
            }
        }

        /// <summary>
        /// Each configured IAP is registered under its IAPId, used as both the generic id and the
        /// store-specific id, for a single store. That store is the App Store on iPhone and Google
        /// Play everywhere else, including the editor and macOS. For example, a consumable with
        /// IAPId "coins" on Android becomes AddProduct("coins", Consumable, IDs{{"coins",
        /// ["GooglePlay"]}}).
        /// </summary>
        void LoadProducts (ConfigurationBuilder builder)
        {
            iapConfigModel.GetIAPProducts().ForEach(iap =>
            {

                var ipadId = iap.IAPId;
                var productType = iap.isConsumable ? ProductType.Consumable : ProductType.NonConsumable;

                var store = Application.platform == RuntimePlatform.IPhonePlayer ? "AppleAppStore" : "GooglePlay";
                var iapStores = new List<string>();
                iapStores.Add(store);
                var platforms = iapStores.ToArray();

                builder.AddProduct(ipadId, productType, new IDs{{ipadId,platforms}});

            });
        }

        /// <summary>
        /// Unity calls this for every completed store transaction, including ones delivered again
        /// after a restore.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            return ProcessPurchase(product);
        }

        /// <summary>
        /// Returns Pending, so Unity keeps the transaction open until ConfirmPendingPurchase runs
        /// in a validation callback. Returning Complete here would finish the transaction before
        /// the validator has answered.
        /// </summary>
        private PurchaseProcessingResult ProcessPurchase(Product product)
        {
            logger.Log(Tag, "Processing Purchase: " + product.definition.id);
            logger.Log(Tag, "Receipt: " + product.receipt);
            logger.Log(Tag, "Transaction Id: " + product.transactionID);

            DebugLoadingView.SetText("Processing Purchase: "+product.definition.id, Color.green);
            var inApp = CreatePurchasableInAppItem(product);
            // A rejection goes to OnValidationException and a resolved result to
            // OnCompleteValidation. Both clear the in-progress flag, confirm the purchase and
            // dispatch a result.
            validator.Validate(inApp).Catch(rejected =>
            {
                OnValidationException(inApp, product, rejected);
            }).Done(success =>
            {
                OnCompleteValidation(inApp, product, success);
            });

            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Confirms the purchase even when validation returns false. A false result is then
        /// reported as Failed with REMOTE_VALIDATION_FAILED, while true is reported as Success with
        /// NO_ERROR.
        /// </summary>
        private void OnCompleteValidation(InAppPurchasableItem inApp, Product iapProduct, bool success)
        {
            var result = "ProcessPurchase : Receipt validation result : "+ success;
            DebugLoadingView.SetText(result);
            logger.Log(Tag, result);
            PurchaseIAPResult iapResult;
            if (success)
            {
                iapResult = new PurchaseIAPResult(inApp, PurchaseIAPResultCode.Success, BillerErrors.NO_ERROR);
            }
            else
            {
                iapResult = new PurchaseIAPResult(inApp, PurchaseIAPResultCode.Failed, BillerErrors.REMOTE_VALIDATION_FAILED);
            }
            // The flag is cleared before dispatching so that PurchaseCoro stops at its next check.
            // It also lets a listener that reacts to the signal start a new purchase without being
            // rejected.
            IsPurchaseInProgress = false;
            _storeController.ConfirmPendingPurchase (iapProduct);
            purchasedIAPSignal.Dispatch(iapResult);
        }

        private void OnValidationException(InAppPurchasableItem inApp, Product product, Exception rejected)
        {
            logger.LogError(Tag, "Exception in purchase validation: " + rejected.Message);
            IsPurchaseInProgress = false;
            _storeController.ConfirmPendingPurchase (product);
            var iapResult = new PurchaseIAPResult(inApp, PurchaseIAPResultCode.Failed, BillerErrors.REMOTE_VALIDATION_FAILED);
            purchasedIAPSignal.Dispatch(iapResult);
        }

        /// <summary>
        /// The store rejected the purchase, so no transaction is confirmed. UserCancelled gives the
        /// Cancelled code with NO_ERROR, and every other listed reason gives Failed with the mapped
        /// error. A reason outside the list stays Failed with NO_ERROR.
        /// </summary>
        public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
        {
            logger.Log(Tag, "OnPurchaseFailed - "+item.metadata.localizedTitle);
            PurchaseIAPResultCode code = PurchaseIAPResultCode.Failed;
            BillerErrors error = BillerErrors.NO_ERROR;
            var inApp = CreatePurchasableInAppItem(item);
            switch (reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    error = BillerErrors.PURCHASING_UNAVAILABLE;
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    error = BillerErrors.ATTEMPTING_TO_PURCHASE_PRODUCT_WITH_SAME_RECEIPT;
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    error = BillerErrors.PRODUCT_UNAVAILABLE;
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    error = BillerErrors.REMOTE_VALIDATION_FAILED;
                    break;
                case PurchaseFailureReason.UserCancelled:
                    code = PurchaseIAPResultCode.Cancelled;
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    error = BillerErrors.PAYMENT_DECLINED;
                    break;
                case PurchaseFailureReason.Unknown:
                    error = BillerErrors.UNKNOWN;
                    break;
            }
            IsPurchaseInProgress = false;
            PurchaseIAPResult purchaseResult = new PurchaseIAPResult(inApp, code, error);
            purchasedIAPSignal.Dispatch(purchaseResult);
        }

        /// <summary>
        /// Only logs the deferral. IsPurchaseInProgress stays true, so PurchaseCoro reports a
        /// timeout unless a store callback arrives within about 20 seconds.
        /// </summary>
        void OnDeferred(Product item)
        {
            logger.Log(Tag, "Purchase deferred: " + item.definition.id);
        }

        /// <summary>
        /// Only one purchase can run at a time. A call made while the flag is set is logged and
        /// returns without dispatching any signal. The id is looked up as a store-specific id,
        /// which LoadProducts made equal to the configured IAPId.
        /// </summary>
        public void PurchaseItem(string itemId)
        {
            logger.Log(Tag, "PurchaseItem : "+itemId);
            if (IsPurchaseInProgress)
            {
                logger.LogError(Tag,"PurchaseItem - attempted to buy iap while another purchase is in progress. id: "+itemId);
                return;
            }
            IsPurchaseInProgress = true;
            var product = _storeController.products.WithStoreSpecificID(itemId);
            DebugLoadingView.SetText("Purchase Item: "+GetItemDetails(product),  Color.green);
            _coroutineFactory.StartCoroutine(() => PurchaseCoro(product));
        }

        /// <summary>
        /// Checks the flag before each of 20 one-second waits. If a store or validation callback
        /// clears the flag, the coroutine exits silently because that callback has already
        /// dispatched the result.
        /// </summary>
        IEnumerator PurchaseCoro(Product product)
        {
            _storeController.InitiatePurchase(product);
            InAppPurchasableItem inApp = CreatePurchasableInAppItem (product);
            for (int totalTime = 0; totalTime < _purchaseTimeoutInSeconds; totalTime++)
            {
                if (!IsPurchaseInProgress) { yield break; }
                yield return new WaitForSeconds (1f);
            }
            // Still set after the last wait means no callback arrived. The coroutine clears the
            // flag, confirms the product and reports Failed with TIMEOUT. Any exception on this
            // path is only shown on the debug view.
            if (IsPurchaseInProgress)
            {
                try
                {
                    DebugLoadingView.SetError("Purchase timeout!");
                    IsPurchaseInProgress = false;
                    PurchaseIAPResult result = new PurchaseIAPResult (inApp, PurchaseIAPResultCode.Failed, BillerErrors.TIMEOUT);
                    _storeController.ConfirmPendingPurchase (product);
                    purchasedIAPSignal.Dispatch (result);
                }
                catch (Exception e)
                {
                    DebugLoadingView.SetError("Purchase timeout exception: "+e.Message);
                }
            }
        }

        /// <summary>
        /// Builds a comma-separated, single-line summary of the product state for debug output,
        /// such as the text PurchaseItem shows.
        /// </summary>
        public string GetItemDetails(Product product)
        {
            var details = new StringBuilder();
            details.Append("availableToPurchase: "+product.availableToPurchase);
            details.Append(",type: "+product.definition.type);
            details.Append(",store id: "+product.definition.storeSpecificId);
            details.Append(", id: "+product.definition.id);
            details.Append(", hasreceipt: "+product.hasReceipt);
            details.Append(", transactionId: "+product.transactionID);

            return details.ToString();
        }

        /// <summary>
        /// Returns whether the store holds a receipt for the product. It returns false when the
        /// store is not initialised or the id is unknown, and an unknown id is also logged.
        /// </summary>
        public bool IsPurchased(string itemId)
        {
            if (!IsInitialisedWithLogging)
                return false;

            var product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null) {
                logger.LogError(Tag, "IsPurchased - Error, Cannot find item - " + itemId);
                return false;
            }
            return product.hasReceipt;
        }

        /// <summary>
        /// Returns false both for non-consumable products and for unknown ids, and an unknown id is
        /// not logged.
        /// </summary>
        public bool IsConsumable(string itemId)
        {
            if (!IsInitialisedWithLogging)
                return false;

            var product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null)
                return false;

            return product.definition.type == ProductType.Consumable;
        }

        /// <summary>
        /// Returns the store's formatted price text, or an empty string when the store is not
        /// initialised or the id is unknown.
        /// </summary>
        public string GetLocalizedPriceString(string itemId)
        {
            if (!IsInitialisedWithLogging)
                return string.Empty;

            Product product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null) {
                logger.Log(Tag, "GetLocalizedPriceString - Error, cannot find item by id: " + itemId);
                return string.Empty;
            }
            return product.metadata.localizedPriceString;
        }

        /// <summary>
        /// Returns the store's ISO currency code, for example "USD", or an empty string when the
        /// lookup cannot be made.
        /// </summary>
        public string GetISOCurrencySymbol(string itemId)
        {
            if (!IsInitialisedWithLogging)
                return string.Empty;

            Product product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null) {
                logger.Log(Tag, "GetISOCurrencySymbol - Error, cannot find item by id: " + itemId);
                return string.Empty;
            }
            return product.metadata.isoCurrencyCode;
        }

        /// <summary>
        /// Returns the numeric price in the local currency, or zero when the store is not
        /// initialised or the product is missing. Callers cannot tell that zero apart from a free
        /// product.
        /// </summary>
        public decimal GetPriceInLocalCurrency(string itemId)
        {
            if (!IsInitialisedWithLogging)
                return new decimal(0);

            Product product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null) {
                logger.Log(Tag, "GetPriceInLocalCurrency - Error, cannot find item by id: " + itemId);
                return new decimal (0);
            }
            return product.metadata.localizedPrice;
        }

        public void ClearTransactions()
        {

        }

        /// <summary>
        /// Reads the product's id, localized metadata, receipt and transaction id at the moment of
        /// the call. The returned item therefore reflects the product's state at that point, and
        /// this item is what the validator and the result signal receive.
        /// </summary>
        InAppPurchasableItem CreatePurchasableInAppItem (Product product)
        {
            return new InAppPurchasableItem {
                id = product.definition.id,
                name = product.metadata.localizedTitle,
                description = product.metadata.localizedDescription,
                localizedPrice = product.metadata.localizedPriceString,
                receipt = product.receipt,
                transactionId = product.transactionID,
                isoCurrencySymbol = product.metadata.isoCurrencyCode,
                price = product.metadata.localizedPrice
            };
        }
    }
}
