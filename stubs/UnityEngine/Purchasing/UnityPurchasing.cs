// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid (purchases fail unless a test allows them).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Next frame: OnInitialized with the configured products, or OnInitializeFailed(NoProductsAvailable) when there are none.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.Products)
            {
                products.Add(new Product(definition, new ProductMetadata(0.99m, "USD", definition.id)));
            }
            PlayerLoop.Post(() =>
            {
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
            });
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            private int transactions;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                bool approved = StandardPurchasingModule.approvePurchasesForTests;
                PlayerLoop.Post(() =>
                {
                    if (!products.Contains(product))
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (!approved)
                    {
                        Debug.Log("UnityPurchasing (stand-in): purchase of " + product.definition.id + " declined, no payment is taken here");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                    else
                    {
                        transactions++;
                        product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + transactions + "\",\"Payload\":\"" + product.definition.id + "\"}";
                        // The returned result is ignored, so a Pending answer has no effect here,
                        // while Unity holds the transaction until ConfirmPendingPurchase, which
                        // this controller lacks.
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
            private readonly AppleExtensions apple = new AppleExtensions();

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (apple is T)
                {
                    return (T)(IStoreExtension)apple;
                }
                return default(T);
            }
        }

        private sealed class AppleExtensions : IAppleExtensions
        {
            // Nothing was ever bought, so there is nothing to restore: the answer is false.
            public void RestoreTransactions(Action<bool> callback)
            {
                PlayerLoop.Post(() =>
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Unity's controller also has ConfirmPendingPurchase and FetchAdditionalProducts, and neither
    /// exists here.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
