// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that initializes with the
// configured products and answers every purchase and restore as failed (nothing is paid).
// Only a test may set StandardPurchasingModule.ApproveForTests to have purchases approved.
// Answers arrive asynchronously, as the store's do: on the next frame, through the engine's timers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
    }
    public class ProductMetadata { public string localizedTitle, localizedDescription, localizedPriceString = "", isoCurrencyCode = ""; public decimal localizedPrice; }
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase = true;
        public string receipt, transactionID;
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        public Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = d.id }; }
    }
    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(IEnumerable<Product> p) { products = p.ToArray(); }
        public Product[] all { get { return products; } }
        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        /// Set only by a test: purchases are approved (ProcessPurchase) and a restore finds the
        /// non-consumables. False by default, and at each new boot of the host.
        public static bool ApproveForTests;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Any(p => p.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)));
            Engine.Schedule(0, () =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }
            public Store(IStoreListener l, IEnumerable<Product> p) { listener = l; products = new ProductCollection(p); }
            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
            /// <summary>
            /// This does nothing in the stub, unlike Unity IAP, where it completes a purchase that
            /// ProcessPurchase left Pending.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable)) { availableToPurchase = false }); }
            public void InitiatePurchase(Product product)
            {
                Engine.Schedule(0, () =>
                {
                    if (!product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!StandardPurchasingModule.ApproveForTests) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else Approve(product);
                });
            }
            void Approve(Product product)
            {
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\"}";
                // The PurchaseProcessingResult is dropped, so a Pending answer is never
                // redelivered, unlike the real store, which keeps the transaction open until it is
                // confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.Schedule(0, () =>
                {
                    bool ok = StandardPurchasingModule.ApproveForTests;
                    if (ok) foreach (var p in products.all.Where(p => p.definition.type != ProductType.Consumable)) Approve(p);
                    if (callback != null) callback(ok);
                });
            }
        }
    }
}
