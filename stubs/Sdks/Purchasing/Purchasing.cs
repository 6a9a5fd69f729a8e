// Stands in for Unity IAP (UnityEngine.Purchasing), the store billing: no store is reached. It
// initializes with the products the game configures (title = id, no price) and answers every
// purchase the game starts as declined, so nothing is ever paid. Only a test's own call to
// UnityPurchasing.DeliverPaidPurchaseForTest hands the game a paid transaction, which the game's
// receipt validation still checks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP's enum also has Default and DeveloperUser; only StandardUser is here.
    /// </summary>
    public enum FakeStoreUIMode
    {
        StandardUser
    }

    /// <summary>
    /// Unity IAP also has Subscription, which this stub lacks.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        public string PublicKey { get; private set; }

        public void SetPublicKey(string key)
        {
            PublicKey = key;
        }
    }

    /// <summary>A product's ids in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>The settings of one store; only Google Play's are here.</summary>
        public T Configure<T>()
        {
            if (googlePlay is T) return (T)(object)googlePlay;
            throw new NotSupportedException("no store configuration " + typeof(T).Name);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // This store answers to the product's own id and to every store-specific one.
            string storeId = storeIDs == null ? id : storeIDs.Select(kv => kv.Value).FirstOrDefault() ?? id;
            // Here the store id is the first one listed in storeIDs, whatever the store, whereas
            // Unity IAP takes the id listed for the store that is running.
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string title)
        {
            localizedTitle = title;
            localizedDescription = string.Empty;
            localizedPriceString = string.Empty;
            isoCurrencyCode = string.Empty;
        }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }

        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        /// <summary>Null until the store delivers a transaction.</summary>
        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }

        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToList();
        }

        /// <summary>Null when no product has this store id.</summary>
        public Product WithStoreSpecificID(string id)
        {
            // The fallback to the plain product id belongs to this stub; Unity IAP's lookup
            // matches store-specific ids only.
            return all.FirstOrDefault(p => p.definition.storeSpecificId == id)
                ?? all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>
    /// Unity IAP's listener also has OnInitializeFailed, which this stub lacks and never calls,
    /// since initialization here cannot fail.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);

        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        static Store store;

        /// <summary>Initializes at once with the configured products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unity IAP initializes asynchronously, after the store answers; here OnInitialized
            // runs before Initialize returns.
            store = new Store(listener, builder.products.Select(d => new Product(d)));
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For tests only: the store delivers a paid transaction of the product to the game, as
        /// when a payment went through. The game then validates the receipt as usual.
        /// </summary>
        public static PurchaseProcessingResult DeliverPaidPurchaseForTest(string productId, string receipt, string transactionId)
        {
            if (store == null) throw new InvalidOperationException("the store is not initialized");
            var product = store.products.WithStoreSpecificID(productId);
            if (product == null) throw new ArgumentException("unknown product " + productId);
            product.receipt = receipt;
            product.transactionID = transactionId;
            return store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;

            public Store(IStoreListener listener, IEnumerable<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            /// <summary>No payment is taken: the purchase is declined.</summary>
            public void InitiatePurchase(Product product)
            {
                // The failure reaches the listener before InitiatePurchase returns, whereas Unity
                // IAP reports purchase outcomes later.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // A consumable's transaction is used up once the game confirms it.
                if (product != null && product.definition.type == ProductType.Consumable)
                {
                    product.receipt = null;
                    product.transactionID = null;
                }
            }

            public T GetExtension<T>()
            {
                return this is T ? (T)(object)this : default(T);
            }

            /// <summary>
            /// The callback is dropped, so no purchase is ever reported as deferred, unlike Unity
            /// IAP on Apple stores.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
            }

            /// <summary>There is nothing earlier to restore.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}
