// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. No store is reached:
// Initialize hands the listener a controller with the configured products, and every purchase
// answers unpaid (OnPurchaseFailed). Only a test's own call (StoreController.ApprovePurchases) makes
// it approve, which then calls ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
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

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// True for every product in this stub. In Unity IAP it is false for a product the store
        /// did not report as purchasable.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener);
            foreach (var definition in builder.products) controller.products.all.Add(new Product { definition = definition });
            // OnInitialized runs inside Initialize, before it returns, and OnInitializeFailed is
            // never called. Unity IAP answers asynchronously, once the store has replied, and
            // reports failures.
            listener.OnInitialized(controller, controller);
        }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        /// <summary>Set by a test alone: the store then approves purchases.</summary>
        internal static bool ApprovePurchases;

        readonly IStoreListener listener;

        public StoreController(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            // The result of ProcessPurchase is dropped, so a Pending answer is not held for a
            // later confirmation as Unity IAP holds it.
            if (ApprovePurchases) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        // The Google Play store of this Android build has no Apple extensions.
        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}
