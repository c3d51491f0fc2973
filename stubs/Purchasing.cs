// Stand-in for Unity IAP (UnityEngine.Purchasing), the store: a billing stand-in, not a store. It sells the
// products listed in store-catalog.txt and answers on a later frame, as the real store does. It takes no
// payment: every purchase is declined, unless a test's own call sets Store.takesPayment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing.Security
{
    // Unity IAP's receipt validation lives in this namespace; the scripts import it and call none of it.
    internal static class ReceiptValidation { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    // a product's id at each store
    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, string store) => ids[store] = id;
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule
    {
        /// <summary>
        /// Each call gives a new module in this stub; Unity IAP's Instance returns one shared
        /// module.
        /// </summary>
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }

        /// <summary>
        /// The store ids are ignored in this stub, so the store-specific id is always the plain id;
        /// Unity IAP takes the id listed for the current store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) => AddProduct(id, type);
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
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

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => new Store(listener, builder);
    }

    // The store: it answers through the listener on the next frame and remembers the NonConsumables bought.
    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static bool takesPayment;
        internal static readonly HashSet<string> owned = new HashSet<string>();
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            var catalog = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "store-catalog.txt"))
                .Select(line => line.Split(',')).ToDictionary(f => f[0]);
            products = new ProductCollection
            {
                all = builder.products.Select(d => new Product
                {
                    definition = d,
                    availableToPurchase = catalog.ContainsKey(d.storeSpecificId),
                    metadata = catalog.TryGetValue(d.storeSpecificId, out var f)
                        ? new ProductMetadata { localizedPrice = decimal.Parse(f[1], CultureInfo.InvariantCulture), isoCurrencyCode = f[2] }
                        : new ProductMetadata(),
                }).ToArray(),
            };
            Engine.Defer(() =>
            {
                if (products.all.Any(p => p.availableToPurchase)) listener.OnInitialized(this, this);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }

        public void InitiatePurchase(Product product) => Engine.Defer(() =>
        {
            if (!takesPayment)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            if (product.definition.type == ProductType.NonConsumable) owned.Add(product.definition.id);
            // The result of ProcessPurchase is ignored here, unlike Unity IAP, which keeps a
            // Pending purchase open until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        });

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback) => Engine.Defer(() =>
        {
            foreach (var p in products.all.Where(p => owned.Contains(p.definition.id)))
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
            callback(true);
        });
    }
}
