// Stand-in for Unity IAP (UnityEngine.Purchasing): an app store with no payment behind it. Every product is
// listed, but a purchase is declined (unpaid) unless StoreBackend.charge is replaced, which only tests do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition { public string id; public ProductType type; }
    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode = "JPY";
        public string localizedPriceString;
        public string localizedTitle;
    }
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public string receipt;
        public string transactionID;
    }
    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs { public Product purchasedProduct; }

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
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>Whether the store takes the payment for a product. Unpaid by default.</summary>
    public static class StoreBackend
    {
        public static Func<Product, bool> charge = product => false;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id, type = type }); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var store = new store(listener, builder.products.Select(d => new Product
            {
                definition = d,
                // the product id names what it gives (coin_3000: 3000 coins) and the test store asks 120 yen a product
                metadata = new ProductMetadata { localizedPrice = 120, localizedPriceString = "¥120", localizedTitle = d.id },
            }).ToArray());
            // OnInitialized is called synchronously inside Initialize here, whereas Unity IAP
            // calls it later, once the store answers.
            listener.OnInitialized(store, store);
        }

        class store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            int transactions;
            public ProductCollection products { get; }
            public store(IStoreListener l, Product[] all) { listener = l; products = new ProductCollection { all = all }; }
            /// <summary>
            /// The payload is dropped in this stub; Unity IAP passes it to the store with the
            /// purchase.
            /// </summary>
            public void InitiatePurchase(Product product, string payload) { InitiatePurchase(product); }
            public void InitiatePurchase(Product product) { Engine.Later(() => purchase(product)); }
            void purchase(Product product)
            {
                if (!StoreBackend.charge(product)) { Debug.Log("store: payment declined for " + product.definition.id); listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = "T" + (++transactions) + "." + DateTime.UtcNow.Ticks;
                product.receipt = product.definition.id + "|" + product.transactionID;
                // The returned PurchaseProcessingResult is ignored: Pending does not keep the
                // transaction open here as it does in Unity IAP.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            /// <summary>
            /// Empty here; in Unity IAP this finishes a transaction left Pending by
            /// ProcessPurchase.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
            /// <summary>
            /// Reports success at once without replaying any earlier purchase through
            /// ProcessPurchase, unlike Unity IAP.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }
    public interface IPurchaseReceipt { string productID { get; } string transactionID { get; } }
    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string transactionID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }
    public class IAPSecurityException : Exception { }
    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

    /// <summary>Reads the stand-in store's receipts ("product|transaction"); anything else is refused.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        /// <summary>
        /// No signature is checked and the constructor's keys and bundle id are ignored; Unity's
        /// validator verifies the receipt's signature and throws when it does not match.
        /// </summary>
        public IPurchaseReceipt[] Validate(string receipt)
        {
            var parts = (receipt ?? string.Empty).Split('|');
            if (parts.Length != 2) throw new IAPSecurityException();
            return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = parts[0], transactionID = parts[1], purchaseState = GooglePurchaseState.Purchased } };
        }
    }
}
