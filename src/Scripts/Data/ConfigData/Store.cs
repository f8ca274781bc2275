/*
 * Keeps the premium shop catalog in static fields: four Store lists of product references and two
 * keyed sets of item and bundle definitions. Each init method replaces its field wholesale with an
 * object parsed from a JSON string by JsonUtility. updateProductLabel and updateProductSale then
 * match entries by type and key and overwrite label or sale on the sets already loaded. For that
 * reason initAllItem and initAllBundle must run before them, or the updates land on the old sets.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PremiumShop 
{
	public static bool initialized;
	public enum storeType {currency,avatar,item,booster};

	[Serializable]
	public class product 
	{
		public enum type {Bundle,Item};
		public type Type;
		public string key;
		
		public product()
		{
			key = string.Empty;
		}
	}

	[Serializable]
	public class bundle
	{
		public string key;
		public string[] desc;
		public int[] price;
		public string[] list;
		/// <summary>
		/// label and sale are NonSerialized, so JsonUtility leaves them out of the JSON; they get
		/// their values from the constructor or from the update methods.
		/// </summary>
		[NonSerialized]
		public productLabel.labelType label;
		[NonSerialized]
		public int[] sale;

		public bundle()
		{
			key = string.Empty;
			desc = new string[] {"n/a","n/a"};
			price = new int[0];
			list = new string[0];
			// -1 in each of the three slots is the same default that productSale uses for price.
			sale = new int[] {-1,-1,-1};
		}
	}

	[Serializable]
	public class item
	{
		public enum type {currency,avatar,usable,expand};
		public string key;
		public int[] val;
		[NonSerialized]
		public productLabel.labelType label;
		[NonSerialized]
		public int[] sale;

		public item()
		{
			key = string.Empty;
			val = new int[0];
			sale = new int[] {-1,-1,-1};
		}
	}

	[Serializable]
	public class Store 
	{
		public string store;
		public List<product> products;

		public Store()
		{
			store = "na";
			products = new List<product>();
		}

		/// <summary>
		/// Returns persons.None when no equipment exists for the id; otherwise it maps the
		/// equipment's requireClass to a person, looking the id up twice.
		/// </summary>
		DataBaseCharacter.persons getItemPersonById(int id)
		{
			if(DataBase.AccessData<DataBaseItemEquipment>(id)!=null)
			{
				return DataBaseCharacter.getPersonByType(DataBase.AccessData<DataBaseItemEquipment>(id).requireClass);
			}

			return DataBaseCharacter.persons.None;
		}
	}

	[Serializable]
	public class productLabel
	{
		public enum labelType {None,New,Hot};
		public string key;
		public product.type Type;
		public labelType label;

		public productLabel()
		{
			key = string.Empty;
			Type = product.type.Item;
		}
	}

	[Serializable]
	public class productSale
	{
		public string key;
		public product.type Type;
		public int[] price;

		public productSale()
		{
			key = string.Empty;
			Type = product.type.Item;
			price = new int[] {-1,-1,-1};
		}
	}

	public static Store Currency = new Store();
	public static Store Avatar = new Store();
	public static Store Items = new Store();
	public static Store Booster = new Store();

	public static DataManager.DataSet<item> allItem = new DataManager.DataSet<item>();
	public static DataManager.DataSet<bundle> allBundle = new DataManager.DataSet<bundle>();

	public static void initStoreCurrency(string json)
	{
		// Assigns a new Store, so any reference still held to the earlier Currency object keeps
		// the old data.
		Currency = JsonUtility.FromJson<Store>(json);
	}

	public static void initStoreAvatar(string json)
	{
		Avatar = JsonUtility.FromJson<Store>(json);
	}

	public static void initStoreItem(string json)
	{
		Items = JsonUtility.FromJson<Store>(json);
	}

	public static void initStoreBooster(string json)
	{
		Booster = JsonUtility.FromJson<Store>(json);
	}

	public static void initAllItem(string json)
	{
		allItem = initSet<item>(json);
	}

	public static void initAllBundle(string json)
	{
		allBundle = initSet<bundle>(json);
	}

	public static void updateProductLabel(string json)
	{
		DataManager.DataSet<productLabel> data = JsonUtility.FromJson<DataManager.DataSet<productLabel>>(json);

		for(int i=0;i<data.data.Count;i++)
		{
			switch(data.data[i].Type)
			{
			case product.type.Item:
				for(int a=0;a<allItem.data.Count;a++)
				{
					// The loop does not stop at a match, so every entry that shares the key gets
					// the label; keys with no match are skipped without notice.
					if(allItem.data[a].key == data.data[i].key)
					{
						allItem.data[a].label = data.data[i].label;
					}
				}
				break;
			case product.type.Bundle:
				for(int a=0;a<allBundle.data.Count;a++)
				{
					if(allBundle.data[a].key == data.data[i].key)
					{
						allBundle.data[a].label = data.data[i].label;
					}
				}
				break;
			}
		}
	}

	public static void updateProductSale(string json)
	{
		DataManager.DataSet<productSale> data = JsonUtility.FromJson<DataManager.DataSet<productSale>>(json);
		
		for(int i=0;i<data.data.Count;i++)
		{
			switch(data.data[i].Type)
			{
			case product.type.Item:
				for(int a=0;a<allItem.data.Count;a++)
				{
					if(allItem.data[a].key == data.data[i].key)
					{
						// The sale array itself is stored, not copied, so the item and the parsed
						// productSale share it.
						allItem.data[a].sale = data.data[i].price;
					}
				}
				break;
			case product.type.Bundle:
				for(int a=0;a<allBundle.data.Count;a++)
				{
					if(allBundle.data[a].key == data.data[i].key)
					{
						allBundle.data[a].sale = data.data[i].price;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Parses the JSON as a DataSet&lt;T&gt;, so the same parse serves both allItem and allBundle.
	/// </summary>
	static DataManager.DataSet<T> initSet<T>(string json)
	{
		return JsonUtility.FromJson<DataManager.DataSet<T>>(json);
	}
}
