// Stand-in for the in-app billing SDK (UnityEngine.Purchasing and .Security). No store is reached:
// initializing answers on the next frame with every product (placeholder prices), every purchase is
// declined, and the receipt validator always refuses, since no store key exists here. Only a test's
// own call (UnityPurchasing.CompletePurchaseForTest) can hand a listener a completed purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>The store-specific ids of one product, by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, string store) { byStore[store] = id; }
        internal string For(string store) { return byStore.TryGetValue(store, out var id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The modules are ignored, so every builder is alike.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, type = type, storeSpecificId = storeIDs.For(GooglePlay.Name) ?? id },
                availableToPurchase = true,
            });
            return this;
        }
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();
        public Store(IStoreListener listener) { this.listener = listener; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("Store: purchase of " + product.definition.id + " started");
            EngineLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        /// <summary>
        /// Restoring always reports false. The real extension reports true when the restore
        /// succeeds.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { EngineLoop.Post(() => callback(false)); }
    }

    public static class UnityPurchasing
    {
        /// <summary>The currency the store answers with; a test may set another.</summary>
        public static string isoCurrencyCode = "USD";
        static readonly Dictionary<IStoreListener, Store> stores = new Dictionary<IStoreListener, Store>();

        /// <summary>Answers on the next frame: every added product, or a failure without network.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            EngineLoop.Post(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                    return;
                }
                var store = new Store(listener);
                foreach (var p in builder.products)
                {
                    p.metadata = new ProductMetadata { isoCurrencyCode = isoCurrencyCode, localizedPriceString = isoCurrencyCode + " 0.99" };
                    store.products.all.Add(p);
                }
                // A listener initialized again replaces its earlier store, so
                // CompletePurchaseForTest looks only in the latest one.
                stores[listener] = store;
                listener.OnInitialized(store, store);
            });
        }

        /// <summary>Test only: hands the listener a completed purchase of the product, as a store would.</summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(IStoreListener listener, string productId)
        {
            var product = stores.TryGetValue(listener, out var store) ? store.products.WithID(productId) : null;
            // An id the store does not hold still completes. It comes as a bare product with no
            // metadata that is not in the store's collection.
            product = product ?? new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } };
            product.receipt = "{\"Store\":\"GooglePlay\",\"Payload\":\"test\"}";
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    // Imported by a script that names nothing from it.
    static class Unused { }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public int purchaseState { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    /// <summary>The store's hidden key data is not part of this build: it is empty.</summary>
    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

    /// <summary>No store key exists here, so no receipt can be proven: it always refuses.</summary>
    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("No store key: the receipt cannot be validated");
        }
    }
}
