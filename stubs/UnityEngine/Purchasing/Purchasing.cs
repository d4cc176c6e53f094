// Stand-in for the engine's in-app purchasing package (Unity IAP). Billing answers unpaid: initializing
// succeeds in a later frame, and a purchase ends in OnPurchaseFailed a frame after it was started,
// unless a test itself has called StandInStore.SetNextPurchasePaid for that product.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }

    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0, ExistingPurchasePending = 1, ProductUnavailable = 2, SignatureInvalid = 3,
        UserCancelled = 4, PaymentDeclined = 5, DuplicateTransaction = 6, Unknown = 7
    }

    public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }

    public sealed class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
        string GetTransactionReceiptForProduct(Product product);
    }

    public interface IPurchasingModule { }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>Store-specific product ids: { id, storeName } pairs.</summary>
    public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        /// <summary>
        /// In this stub storeIDs is ignored, while Unity IAP uses them as the product's ids in each
        /// store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Initializes in the next frame: OnInitialized with the configured products, or
        /// OnInitializeFailed(NoProductsAvailable) when none were added.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToList();
            EngineLoop.NextFrame(() =>
            {
                if (products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new StandInStore(listener, products);
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>The store that answers the code: nothing is paid unless a test says so.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static readonly Dictionary<string, string> paidNext = new Dictionary<string, string>();
        /// <summary>Product ids the code asked to buy, oldest first (for tests).</summary>
        public static readonly List<string> PurchaseRequests = new List<string>();
        /// <summary>The reason an unpaid purchase fails with.</summary>
        public static PurchaseFailureReason UnpaidReason = PurchaseFailureReason.UserCancelled;

        /// <summary>Test hook: the next purchase of this product is paid, with this receipt.</summary>
        public static void SetNextPurchasePaid(string productId, string receipt = "stand-in-receipt")
        {
            paidNext[productId] = receipt;
        }
        /// <summary>Forgets paid purchases not yet made and the kept purchase requests.</summary>
        public static void Reset() { paidNext.Clear(); PurchaseRequests.Clear(); }

        readonly IStoreListener listener;
        readonly List<Product> products;
        Action<Product> deferred;
        int transactions;

        internal StandInStore(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(string productId)
        {
            PurchaseRequests.Add(productId);
            Product product = products.FirstOrDefault(p => p.definition.id == productId);
            EngineLoop.NextFrame(() =>
            {
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (paidNext.TryGetValue(productId, out string receipt))
                {
                    paidNext.Remove(productId);
                    product.receipt = receipt;
                    product.transactionID = "stand-in-" + (++transactions);
                    // The returned Complete or Pending is ignored in this stub, while Unity IAP
                    // keeps a Pending purchase open until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                listener.OnPurchaseFailed(product, UnpaidReason);
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

        /// <summary>
        /// In this stub the callback is kept but never called, so no purchase is ever deferred.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { deferred = callback; }

        /// <summary>Nothing was bought before, so the restore succeeds with nothing to process.</summary>
        public void RestoreTransactions(Action<bool> callback) { EngineLoop.NextFrame(() => callback?.Invoke(true)); }

        public string GetTransactionReceiptForProduct(Product product) { return product?.receipt; }
    }
}
