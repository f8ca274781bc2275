// Stand-in for Unity IAP (UnityEngine.Purchasing): a product, its definition and the store's metadata for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Every product here is always available to purchase, while in Unity this flag comes
            // from the store's answer.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        // The purchase's receipt; null until a purchase went through.
        public string receipt { get; internal set; }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    // The stand-in store's own listing: every product costs 0.99 USD and is titled with its id.
    public class ProductMetadata
    {
        internal ProductMetadata(decimal localizedPrice, string isoCurrencyCode, string localizedTitle)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
            this.localizedTitle = localizedTitle;
        }

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public string localizedTitle { get; private set; }
    }

    /// <summary>
    /// Unity's collection also offers all, set and WithStoreSpecificID, but only the WithID lookup
    /// exists here.
    /// </summary>
    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (Product product in products)
            {
                byId[product.definition.id] = product;
            }
        }

        // The product with this id, or null.
        public Product WithID(string id)
        {
            Product product;
            if (id != null && byId.TryGetValue(id, out product))
            {
                return product;
            }
            return null;
        }

        internal bool Contains(Product product)
        {
            return product != null && WithID(product.definition.id) == product;
        }
    }
}
