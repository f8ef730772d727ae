// Stand-in for the engine's in-app purchasing service (UnityEngine.Purchasing), a billing
// service: it initializes with the products the builder was given (no price known) and answers
// every purchase unpaid (OnPurchaseFailed). Only a test's own call to ProcessPurchase pays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific ids by store name.</summary>
    public class IDs : Dictionary<string, string>
    {
        public new void Add(string id, string store) => this[store] = id;
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        /// <summary>
        /// Every product is fixed as available to purchase here, whereas Unity IAP takes this from
        /// the store's reply.
        /// </summary>
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.Values.FirstOrDefault() ?? id } });
            return this;
        }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }
        public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        /// <summary>No payment can be made here: every purchase answers unpaid.</summary>
        public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.products);
            // OnInitialized is called at once, inside Initialize, unlike Unity IAP, which answers
            // later once the store has replied; code after Initialize already finds the controller
            // set.
            listener.OnInitialized(controller, controller);
        }
    }
}
