/*
 * Builds the store's product list from a fixed table. GetData creates a ConfigStore and turns each
 * row of tokenData into one ProductKey, adding them in table order; each ProductKey gets a type
 * and three id strings. ProductKey also exposes bbmenc, which is the bbm id passed through
 * Encryption.getProductName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class ConfigStore
{
    public string group;
    
    [Serializable] // ProductKey
    public class ProductKey
    {
        public ProductType type;
        public string bbm;
        public string android;
        public string iOS;

        /// <summary>
        /// Ids start as empty strings, so a ProductKey built without GetData has no null ids.
        /// </summary>
        public ProductKey()
        {
            bbm = string.Empty;
            android = string.Empty;
            iOS = string.Empty;
        }

        public string bbmenc
        {
            get
            {
                return Encryption.getProductName(bbm);
            }
        }
    }
    public List<ProductKey> products;
 
    /// <summary>
    /// Each row is {product type, first number, second number}; the two numbers are used only to
    /// build the bbm id string in GetData.
    /// </summary>
    private static readonly int[][] tokenData = 
    {
        new int[] { (int)ProductType.Consumable, 900001, 100 },
        new int[] { (int)ProductType.Consumable, 900002, 420 },
        new int[] { (int)ProductType.Consumable, 900003, 880 },
        new int[] { (int)ProductType.Consumable, 900004, 2300 },
        new int[] { (int)ProductType.Consumable, 900005, 6000 },
        new int[] { (int)ProductType.Consumable, 900006, 12500 }
    };

    // constructor
    public ConfigStore()
    {
        group = "store";
        products = new List<ProductKey>();
    }
    
    public static ConfigStore GetData()
    {
        ConfigStore result = new ConfigStore();

        for (int i=0; i<tokenData.Length; i++)
        {
            ProductKey temp = new ProductKey();
            temp.type = (ProductType)tokenData[i][0];
            // Row 0 gives "bbm.i.currency.900001.100"; the android and iOS ids end in the 1-based
            // row index, so row 0 ends in "pack1".
            temp.bbm = "bbm.i.currency." + tokenData[i][1] + "." + tokenData[i][2];
            temp.android = "com.quatato.bbm.token.pack" + (i + 1);
            temp.iOS = "com.quatato.bbm.token.pack" + (i + 1);
            result.products.Add(temp);
        }

        return result;
    }
}
