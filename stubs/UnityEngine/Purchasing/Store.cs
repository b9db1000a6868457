// Stand-in for Unity's in-app purchasing service (a billing service): the builder, the start of the
// store and the store itself. It answers unpaid: a purchase fails unless a test has paid that product
// first (StandInStore.Pay). Answers come on the next frame, as a store's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        /// <summary>Gives the owned non-consumables their receipts back, then calls back (true: restored).</summary>
        void RestoreTransactions(Action<bool> callback);
    }

    /// <summary>The stand-in store always starts, so it never gives a reason.</summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Starts the store; the listener gets OnInitialized on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            EngineLoop.RunOnMainThread(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>
    /// The store: its prices, the payments a test made, the receipts it wrote and the non-consumables
    /// owned. What it knows outlives a restart of the app, as a store account does.
    /// </summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal const string Name = "StandInStore";

        private static readonly decimal[] priceTable = { 0.99m, 1.99m, 2.99m, 4.99m, 9.99m };
        private static readonly List<string> paid = new List<string>();
        private static readonly Dictionary<string, string> receipts = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> owned = new Dictionary<string, string>();

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata(PriceOf(d.id)))
            {
                receipt = owned.TryGetValue(d.id, out var receipt) ? receipt : null
            }).ToArray());
        }

        /// <summary>
        /// For a test only (internal, seen by the tests' assembly, not by the host's commands): pays
        /// one purchase of that product; the next purchase of it uses it.
        /// </summary>
        internal static void Pay(string productId)
        {
            paid.Add(productId);
        }

        /// <summary>For a test: forgets every payment, receipt and owned product (a new store account).</summary>
        internal static void Reset()
        {
            paid.Clear();
            receipts.Clear();
            owned.Clear();
        }

        /// <summary>The store's price string of a product, taken from a small price table by its id.</summary>
        public static string PriceOf(string productId)
        {
            int sum = productId.Sum(c => (int)c);
            return "$" + priceTable[sum % priceTable.Length].ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>True when this store wrote exactly that receipt.</summary>
        internal static bool Wrote(string transactionId, string receipt) =>
            transactionId != null && receipts.TryGetValue(transactionId, out var written) && written == receipt;

        public ProductCollection products { get; }

        public T GetExtension<T>() where T : class => this as T;

        /// <summary>
        /// Unpaid, the listener gets OnPurchaseFailed; paid, it gets ProcessPurchase with a receipt on
        /// the next frame, and a non-consumable is then owned.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            bool isPaid = paid.Remove(product.definition.id);
            EngineLoop.RunOnMainThread(() =>
            {
                if (!isPaid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = WriteReceipt(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                if (product.definition.type == ProductType.NonConsumable)
                {
                    owned[product.definition.id] = product.receipt;
                }
            });
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                foreach (var product in products.all)
                {
                    if (owned.TryGetValue(product.definition.id, out var receipt))
                    {
                        product.receipt = receipt;
                    }
                }
                callback(true);
            });
        }

        /// <summary>A receipt of this app (Application.identifier) for the product, kept by the store.</summary>
        private static string WriteReceipt(string productId)
        {
            string transactionId = "T" + (receipts.Count + 1).ToString("D6", CultureInfo.InvariantCulture);
            string receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", Name },
                { "AppIdentifier", Application.identifier },
                { "ProductID", productId },
                { "TransactionID", transactionId },
                { "PurchaseDate", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) }
            });
            receipts[transactionId] = receipt;
            return receipt;
        }
    }
}
