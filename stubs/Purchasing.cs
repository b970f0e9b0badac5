// Stand-in for Unity Purchasing (UnityEngine.Purchasing): a store selling what catalog.txt lists; it answers unpaid unless a test's own call sets paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public record ProductDefinition(string id, string storeSpecificId);

    public record ProductMetadata(string localizedPriceString, string isoCurrencyCode);

    public record Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase);

    public record PurchaseEventArgs(Product purchasedProduct);

    public class ProductCollection
    {
        internal Product[] all;

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<string> ids = new List<string>();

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
        // Lines of id,price,currency.
        internal static string catalog = Path.Combine(AppContext.BaseDirectory, "catalog.txt");
        internal static bool paid;

        // Answers on the frame that it is called in, after the caller has gone on.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            MonoBehaviour.Run(null, Answer(listener, builder));
        }

        static IEnumerator Answer(IStoreListener listener, ConfigurationBuilder builder)
        {
            yield return null;
            // Prices come from the catalog file, not from a store, and each product's store id is
            // its own id.
            Dictionary<string, string[]> prices = File.ReadAllLines(catalog).Select(l => l.Split(',')).ToDictionary(p => p[0]);
            Product[] products = builder.ids.Select(id => prices.TryGetValue(id, out string[] price)
                ? new Product(new ProductDefinition(id, id), new ProductMetadata(price[1], price[2]), true)
                : new Product(new ProductDefinition(id, id), new ProductMetadata("", ""), false)).ToArray();
            if (products.Any(p => p.availableToPurchase))
            {
                Store store = new Store { listener = listener, products = new ProductCollection { all = products } };
                listener.OnInitialized(store, store);
            }
            else
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            }
        }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            /// <summary>
            /// Answers within the call and never checks availableToPurchase, so a product missing
            /// from the catalog is sold or declined like any other; Unity Purchasing fails an
            /// unavailable product and answers only once the store does.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (paid)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
