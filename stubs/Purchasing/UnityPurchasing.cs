// Stand-in for UnityEngine.Purchasing (Unity IAP): initialisation offers the registered products, priced only where a test sets StandInPrices; every purchase is declined unless a test sets StandInApprovesPurchases.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        /// <summary>
        /// The modules are ignored here; Unity IAP uses them to choose the store it talks to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!ids.Contains(id)) ids.Add(id);
            return this;
        }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string price) { localizedPriceString = price; }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal readonly string id;

        internal Product(string id)
        {
            this.id = id;
            UnityPurchasing.StandInPrices.TryGetValue(id, out string price);
            metadata = new ProductMetadata(price);
        }

        /// <summary>
        /// Always true here; in Unity IAP it is false for a product the store does not offer.
        /// </summary>
        public bool availableToPurchase => true;
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        // Test-facing: the store declines every payment until a test sets this.
        public static bool StandInApprovesPurchases;
        // Test-facing: the store's localized price of a product id; a product not named here has none.
        public static readonly Dictionary<string, string> StandInPrices = new Dictionary<string, string>();

        /// <summary>
        /// The listener hears back before Initialize returns here, whereas Unity IAP reports the
        /// outcome later, asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (string id in builder.ids) store.products.all.Add(new Product(id));
            Debug.Log("Unity IAP: " + (builder.ids.Count == 0 ? "no products to offer" : "initialized with " + builder.ids.Count + " products"));
            if (builder.ids.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (product == null || !products.all.Contains(product))
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (!StandInApprovesPurchases)
                {
                    Debug.Log("Unity IAP: payment declined for " + product.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    Debug.Log("Unity IAP: purchased " + product.id);
                    // The ProcessPurchase result is ignored here; in Unity IAP a Pending result
                    // leaves the transaction open until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }

            public T GetExtension<T>() { return this is T extension ? extension : default(T); }

            // Only consumables are sold, and those are never restored.
            public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(true); }
        }
    }
}
