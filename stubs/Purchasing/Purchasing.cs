// Stand-in for Unity IAP (UnityEngine.Purchasing, .Extension, .Security): a billing stand-in with no
// store behind it. It offers the products that the game registers, at one stand-in price, and answers
// every purchase unpaid: OnPurchaseFailed, and no receipt is ever made. Only tests may set
// StandInStore.Paid, after which a purchase is handed to ProcessPurchase with a plain receipt. The
// receipt validator has no key and lets no receipt pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    /// <summary>The stand-in store's one switch: unpaid unless a test sets Paid.</summary>
    public static class StandInStore
    {
        /// <summary>For tests only: true makes purchases go through with a plain receipt.</summary>
        public static bool Paid;
    }

    public enum ProductType { Consumable }

    public enum FakeStoreUIMode { StandardUser }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
    public interface IAmazonConfiguration { void WriteSandboxJSON(HashSet<ProductDefinition> products); }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AmazonApps { public const string Name = "AmazonAppStore"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
        public override bool Equals(object o) => o is ProductDefinition d && d.id == id;
        public override int GetHashCode() => id.GetHashCode();
    }

    public class ConfigurationBuilder
    {
        readonly StoreConfiguration configuration = new StoreConfiguration();
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public T Configure<T>() => (T)(object)configuration;

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }

        /// <summary>The store-specific settings: the stand-in has no store to send them to.</summary>
        class StoreConfiguration : IGooglePlayConfiguration, IAmazonConfiguration
        {
            public void SetPublicKey(string key) { }
            public void WriteSandboxJSON(HashSet<ProductDefinition> products) =>
                Debug.Log("Billing stand-in: no sandbox file written for " + products.Count + " products");
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        internal ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString; localizedPrice = price; isoCurrencyCode = currencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>The store's proof of purchase: null, since the stand-in is never paid.</summary>
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IAppleExtensions { void RegisterPurchaseDeferredListener(Action<Product> callback); }

    public interface IExtensionProvider { T GetExtension<T>(); }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>Opens the stand-in store with the builder's products and tells the listener.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Debug.Log("Billing stand-in: no products registered");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, builder.products);
            Debug.Log("Billing stand-in: " + builder.products.Count + " products at " + Store.PriceString);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store behind the controller: every product at one price, every purchase unpaid unless StandInStore.Paid.</summary>
    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal const decimal Price = 0.99m;
        internal const string Currency = "USD";
        internal const string PriceString = "$0.99";
        static int transactions;
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata(PriceString, Price, Currency))).ToArray());
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.all.FirstOrDefault(p => p.definition.id == productId);
            if (product == null)
            {
                Debug.Log("Billing stand-in: no product " + productId);
                listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!StandInStore.Paid)
            {
                Debug.Log("Billing stand-in: purchase of " + productId + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + ++transactions + "\",\"ProductID\":\"" + productId + "\"}";
            Debug.Log("Billing stand-in: purchase of " + productId + " paid (test)");
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() => (T)(object)this;

        /// <summary>No purchase is ever deferred here, so the listener is never called.</summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public int purchaseState { get; }
        public string purchaseToken { get; }
        GooglePlayReceipt() { }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public string originalTransactionIdentifier { get; }
        public DateTime subscriptionExpirationDate { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
        AppleInAppPurchaseReceipt() { }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    /// <summary>Checks receipts against the stores' keys. The stand-in holds no key, so no receipt is valid.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
            throw new IAPSecurityException("No store key to check the receipt against");
    }

    /// <summary>The Google Play public key, kept by the game's build: none is written here.</summary>
    public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }

    /// <summary>The Apple root certificate, kept by the game's build: none is written here.</summary>
    public static class AppleTangle { public static byte[] Data() => new byte[0]; }
}
