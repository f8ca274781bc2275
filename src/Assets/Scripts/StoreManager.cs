/*
 * Configures Unity IAP from a ConfigStore, runs purchases and receipt validation, and forwards
 * validated purchases to the network layer. Each config entry holds a platform-neutral bbm key
 * plus android and iOS store IDs. Every method picks the per-platform ID the same way: Android
 * first, then iPhone/OSX, then the editor using bbm. InitializeStore must run before the others,
 * because it stores the config that OnInitialized, BuyProductID and ProcessPurchase read. Unity
 * IAP then calls OnInitialized to supply the controller that purchases need. StoreList and
 * StoreItem are separate name-keyed catalogues that StoreManager itself does not use.
 */
using UnityEngine;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class StoreItem
{
	public string name;
	public ProductType type;
	public string googleProductId;
	public string appleProductId;
	public string price;
}

/// <summary>
/// Name-keyed catalogues of store items and tokens; adding under an existing name replaces the
/// earlier entry.
/// </summary>
public class StoreList
{
	Dictionary<string, StoreItem> items;
	Dictionary<string, StoreToken> tokens;
	public StoreList()
	{
		items = new Dictionary<string, StoreItem>();
		tokens = new Dictionary<string, StoreToken>();
	}
	
	public void addStoreItem(string name, ProductType type, string googleId, string appleId, string price)
	{
		StoreItem item = new StoreItem();
		item.name = name;
		item.type = type;
		item.googleProductId = googleId;
		item.appleProductId = appleId;
		item.price = price;
		items[name] = item;
	}

	/// <summary>
	/// This overload, with an int, fills the token dictionary instead of the item one.
	/// </summary>
	public void addStoreItem(string name, int token)
	{
		StoreToken item = new StoreToken();
		item.name = name;
		item.token = token;
		tokens[name] = item;
	}
	
	/// <summary>
	/// Copies values into a new array; order follows Dictionary enumeration, which is not
	/// guaranteed to match insertion.
	/// </summary>
	public StoreItem[] getStoreItems()
	{
		return items.Values.ToArray();
	}

	public StoreToken[] getStoreTokens()
	{
		return tokens.Values.ToArray();
	}
	
	public bool checkStoreItem(string name)
	{
		return items.ContainsKey(name);
	}

	public bool checkStoreToken(string name)
	{
		return tokens.ContainsKey(name);
	}
}


public class StoreManager : MonoBehaviour, IStoreListener
{
	public static StoreManager						main;

	private IStoreController						storeController = null;
	private IExtensionProvider						storeProvider = null;
	
	/// <summary>
	/// Localized product metadata keyed by each entry's bbm key, filled in OnInitialized for
	/// products available to purchase.
	/// </summary>
	public static Dictionary<string, ProductMetadata> storeMetaData = new Dictionary<string, ProductMetadata>();
	
	/// <summary>
	/// Replaced by InitializeStore; until then it is a default-constructed ConfigStore.
	/// </summary>
	private static ConfigStore						storeConfig = new ConfigStore();
	
	private void Awake()
	{
		main = this;
	}

	private void Start () 
	{

	}
	
	/// <summary>
	/// Builds one product definition per config entry whose platform ID is non-empty. That ID
	/// becomes the product id, and the android and iOS IDs are mapped to Google Play and the Apple
	/// App Store. Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
	/// </summary>
	public void InitializeStore(ConfigStore newStoreConfig)
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		storeConfig = newStoreConfig;
		string productKey = string.Empty;
		for (int i = 0; i < storeConfig.products.Count; i++)
		{
			productKey = string.Empty;
			// Application.isEditor is checked last, so in the editor the bbm key becomes the
			// product id; on any other platform the key stays empty and the entry is skipped.
			if (Application.platform == RuntimePlatform.Android)
			{
				productKey = storeConfig.products[i].android;
			}else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				productKey = storeConfig.products[i].iOS;
			}else if (Application.isEditor)
			{
				productKey = storeConfig.products[i].bbm;
			}
			
			if (productKey != string.Empty)
			{
				switch (storeConfig.products[i].type)
				{
					case ProductType.Consumable:
						builder.AddProduct (productKey, ProductType.Consumable, new IDs(){
							{ storeConfig.products[i].android, GooglePlay.Name },
							{ storeConfig.products[i].iOS, AppleAppStore.Name },
						});
						break;
					case ProductType.NonConsumable:
						builder.AddProduct (productKey, ProductType.NonConsumable, new IDs(){
							{ storeConfig.products[i].android, GooglePlay.Name },
							{ storeConfig.products[i].iOS, AppleAppStore.Name },
						});
						break;
					case ProductType.Subscription:
						builder.AddProduct (productKey, ProductType.Subscription, new IDs(){
							{ storeConfig.products[i].android, GooglePlay.Name },
							{ storeConfig.products[i].iOS, AppleAppStore.Name },
						});
						break;
				}
			}
		}
		
		UnityPurchasing.Initialize(this, builder);
	}
	
	/// <summary>
	/// Both are set together in OnInitialized, so this is true only after initialization succeeded.
	/// </summary>
	private bool IsInitialized()
	{
		return (storeController != null && storeProvider != null);
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider provider)
	{
		// Overall Purchasing system, configured with products for this application.
		storeController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		storeProvider = provider;
		
		string productKey;
		for (int i = 0; i < storeConfig.products.Count; i++)
		{
			productKey = string.Empty;
			if (Application.platform == RuntimePlatform.Android)
			{
				productKey = storeConfig.products[i].android;
			}else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				productKey = storeConfig.products[i].iOS;
			}else if (Application.isEditor)
			{
				productKey = storeConfig.products[i].bbm;
			}
			
			// Looks up by the same per-platform ID used as the product id in InitializeStore; the
			// metadata is stored under the bbm key instead.
			Product product = storeController.products.WithID(productKey);
			if (product != null && product.availableToPurchase)
			{
				// Dictionary.Add throws ArgumentException if the bbm key is already present.
				storeMetaData.Add(storeConfig.products[i].bbm, product.metadata);
			}
		}
	}
	
	/// <summary>
	/// Only logs; storeController stays null, so BuyProductID and RestorePurchases keep reporting
	/// not initialized.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log ("Billing failed to initialize!");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log ("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log ("No products available for purchase!");
				break;
		}
	}
	
	/// <summary>
	/// Takes a bbm key, not a store ID: the first config entry with that bbm supplies the platform
	/// ID to buy, e.g. bbm "gem100" on Android becomes that entry's android ID. Unknown keys or an
	/// empty platform ID return silently. The outcome arrives later through ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public void BuyProductID(string productKey)
	{
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			
			bool exists = false;
			for (int i = 0; i < storeConfig.products.Count; i++)
			{
				if (productKey == storeConfig.products[i].bbm)
				{
					string productKeyGoogle = string.Empty;
					if (Application.platform == RuntimePlatform.Android)
					{
						productKeyGoogle = storeConfig.products[i].android;
					}else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
					{
						productKeyGoogle = storeConfig.products[i].iOS;
					}else if (Application.isEditor)
					{
						productKeyGoogle = storeConfig.products[i].bbm;
					}

					if (productKeyGoogle != string.Empty)
					{
						productKey = productKeyGoogle;
						exists = true;
					}
					break;
				}
			}
			
			if (!exists)
				return;
			
			Product product = storeController.products.WithID(productKey);
			// ... and ask the store to purchase the product.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				storeController.InitiatePurchase(product);
			}else
			{
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}else
		{
			Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, another consideration when using IAP.
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// iOS and OSX License Validation ( developer.apple.com/library/ios/releasenotes/General/ValidateAppStoreReceipt )
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log ("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = storeProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	/// <summary>
	/// Validates the receipt, then maps the purchased product id back to its config entry by
	/// comparing it against each entry's per-platform ID, and applies the first match.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool validPurchase = true; // Presume valid for platforms with no R.V.
		
		// Prepare the validator with the secrets we prepared in the Editor
		// obfuscation window.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		
		try {
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
			// For informational purposes, we list the receipt(s)
			Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		} catch (IAPSecurityException) {
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
		
		if (true == validPurchase)
		{
			string productKey = args.purchasedProduct.definition.id;
			
			bool exists = false;
			ConfigStore.ProductKey targetProduct = new ConfigStore.ProductKey();
			for (int i = 0; i < storeConfig.products.Count; i++)
			{
				string productKeyGoogle = string.Empty;
				if (Application.platform == RuntimePlatform.Android)
				{
					productKeyGoogle = storeConfig.products[i].android;
				}else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					productKeyGoogle = storeConfig.products[i].iOS;
				}else if (Application.isEditor)
				{
					productKeyGoogle = storeConfig.products[i].bbm;
				}
				if (productKeyGoogle == productKey)
				{
					targetProduct = storeConfig.products[i];
					exists = true;
					break;
				}
			}
			
			if (exists)
			{
				applyProduct (targetProduct);
			}else
			{
				Debug.Log (string.Format("Store Purchase FAIL\nProduct ID: '{0}'", args.purchasedProduct.definition.id));
			}
		}
		
		// Returned for valid, invalid and unmatched purchases alike, so Unity IAP finishes the
		// transaction in every case rather than keeping it pending.
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Only logs the store-specific ID and the failure reason.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
	/// <summary>
	/// Sends the entry's bbmenc value to the server through NetworkManager.main; the other
	/// arguments are fixed for every IAP purchase.
	/// </summary>
	private void applyProduct(ConfigStore.ProductKey product)
	{
		NetworkManager.main.reqShopBuyItem("iap", 1, product.bbmenc, 0);
	}

}
