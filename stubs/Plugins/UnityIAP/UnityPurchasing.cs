// Stand-in for Unity IAP (UnityEngine.Purchasing). Initialize answers at once with the products that were
// added, each with the metadata of Unity IAP's fake store. There is no store to pay in: a purchase fails
// as declined, unless a test turns on StandardPurchasingModule.useFakeStoreAlways, with which (as with
// Unity IAP's fake store) a purchase goes through unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    /// <summary>
    /// IExtensionProvider has no members here, unlike Unity IAP's, whose GetExtension gives
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider { }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return s_instance; }

        /// <summary>Purchases go through (unpaid) instead of being declined; off unless a test sets it.</summary>
        public bool useFakeStoreAlways { get; set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        /// <summary>
        /// The module argument is ignored in this stub.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialization never fails in this stub: OnInitializeFailed is never called.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (string id in builder.ids)
                store.products.list.Add(new Product(id, new ProductMetadata("$0.01", "Fake title for " + id, "Fake description", "USD", 0.01m)));
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;

        public Store(IStoreListener listener)
        {
            this.listener = listener;
            products = new ProductCollection();
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            else if (StandardPurchasingModule.Instance().useFakeStoreAlways) listener.ProcessPurchase(new PurchaseEventArgs());
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product WithID(string id) { return list.Find(p => p.id == id); }
    }

    /// <summary>
    /// PurchaseEventArgs carries no purchasedProduct here, so ProcessPurchase cannot tell which
    /// product was bought, unlike Unity IAP.
    /// </summary>
    public class PurchaseEventArgs
    {
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    /// <summary>
    /// Product has only metadata in this stub; Unity IAP's also exposes its definition, receipt and
    /// transaction ID.
    /// </summary>
    public class Product
    {
        internal readonly string id;

        internal Product(string id, ProductMetadata metadata)
        {
            this.id = id;
            this.metadata = metadata;
        }

        public ProductMetadata metadata { get; private set; }
    }
}
