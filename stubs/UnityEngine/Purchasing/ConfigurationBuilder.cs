// Stand-in for Unity IAP (UnityEngine.Purchasing): the product list handed to UnityPurchasing.Initialize.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // A product the store should offer; a second product with the same id is ignored.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (!products.Exists(p => p.id == id))
            {
                products.Add(new ProductDefinition(id, id, type));
            }
            return this;
        }

        internal List<ProductDefinition> Products
        {
            get { return products; }
        }
    }

    // The stand-in's module, and the switch that lets a test's purchases through.
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        // False unless a test sets it: while false, every purchase fails (PaymentDeclined).
        // While true, InitiatePurchase hands the product, with a stand-in receipt, to ProcessPurchase.
        public static bool approvePurchasesForTests;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    // A product's id in each store: new IDs { { id, GooglePlay.Name }, { id, AppleAppStore.Name } }.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                idByStore[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
