/*
 * Sets up and drives in-app coin purchases over one of two paths chosen from the market type: the
 * Soomla store, or a ShopAppMart object. Initialize must run first; it picks the path, hooks the
 * store event handlers, loads the shop item catalog into the static assets, and calls back when
 * ready. On the AppMart path that happens after an asynchronous file load. BuyItem then routes a
 * purchase to the chosen path, and store events report to callers through onBuyStart and
 * onBuyComplete.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;
using System;

public class ShopManager: Singleton<ShopManager>
{
	/// <summary>
	/// Static, so SoomlaStore.Initialize runs at most once per process even if Initialize is called
	/// again.
	/// </summary>
	public static bool isInitShop = false;
	public static AirShipStoneAssets assets;
	public MonoBehaviour 	behaviour;

	public Action<string> 	onBuyStart;
	public Action<string,bool> 	onBuyComplete;
	public delegate void ShopEvent(string id);

	public static bool IsAppMart = false;
	public ShopAppMart shopAppMart;
	private string market = string.Empty;

	public void Initialize(MonoBehaviour behav, Action oncompleteinit)
	{
		behaviour = behav;
		if (assets == null)
			assets = new AirShipStoneAssets();

		string value = MultipleMarkets.getTypeMarket();
		// Example: google selects the Soomla path; any other value, including an empty string,
		// sets IsAppMart.
		if(value=="google")
		{
            IsAppMart = false;
		}else
		{
            IsAppMart = true;
		}
			

		// Handlers are hooked on both paths, before the catalog is loaded.
		InitStoreEvent();
		if (!ShopManager.IsAppMart)
		{
			ShopAppMart.Remove ();

			// Reloads the bundled ShopXML/shop_items catalog every time this branch runs,
			// replacing any earlier shop_items.
			assets.shop_items = SerializableObject<ShopItems>.Deserialize("ShopXML/shop_items", new Type[]{typeof(PurchaseWithMarket), typeof(MarketItem)});

			if(!isInitShop) {
				// isInitShop is set even when initialization throws, so a failed store setup is
				// only logged and not attempted again.
				try {
					SoomlaStore.Initialize(assets);
					LocalStoreInfo.Init();
				} catch(Exception e){
					Debug.Log(e.ToString());
				}
				isInitShop = true;
			}

			// On this path the callback fires synchronously, before Initialize returns.
			if(oncompleteinit != null)
				oncompleteinit();
		}else
		{
			// The AppMart catalog is loaded once; later calls find shop_items set and complete at
			// once, keeping the shopAppMart assigned earlier.
			if (assets.shop_items == null)
			{
				string loadPath = string.Format ("{0}/images/text/shop_items_app_mart.xml", Application.persistentDataPath);
				loadPath = "file://" + loadPath;
				behaviour.StartCoroutine(
					FileUtilities.LoadFile(loadPath,(byte[] response_data) => {
				
					// The copy in persistentDataPath is tried first; if deserializing it throws,
					// the bundled shop_items_app_mart resource is used instead.
					try
					{
							assets.shop_items = SerializableObject<ShopItems>.Deserialize(response_data, new Type[]{typeof(PurchaseWithMarket), typeof(MarketItem)});
					}
					catch (Exception)
					{
							assets.shop_items = SerializableObject<ShopItems>.Deserialize("ShopXML/shop_items_app_mart", new Type[]{typeof(PurchaseWithMarket), typeof(MarketItem)});
					}
						
					// shopAppMart is assigned only here, so BuyItem on the AppMart path needs this
					// load to have finished.
					shopAppMart = ShopAppMart.instance;
					Debug.Log ("WTF:" + shopAppMart);
					if(oncompleteinit != null)
						oncompleteinit();
				}));
			}else
			{
				if(oncompleteinit != null)
					oncompleteinit();
			}
		}
	}

	public void InitStoreEvent()
	{
		// Plain assignment replaces whatever handler each store event had, so only this instance's
		// methods receive these events afterwards.
		StoreEvents.OnMarketPurchase = 					onMarketPurchase;
		StoreEvents.OnMarketRefund = 					onMarketRefund;
		StoreEvents.OnItemPurchased = 					onItemPurchased;
		StoreEvents.OnPurchaseComplete = 				onPurchaseComplete;
		StoreEvents.OnGoodEquipped = 					onGoodEquipped;
		StoreEvents.OnGoodUnEquipped = 					onGoodUnequipped;
		StoreEvents.OnGoodUpgrade = 					onGoodUpgrade;
		StoreEvents.OnBillingSupported = 				onBillingSupported;
		StoreEvents.OnBillingNotSupported = 			onBillingNotSupported;
		StoreEvents.OnMarketPurchaseStarted = 			onMarketPurchaseStarted;
		StoreEvents.OnItemPurchaseStarted = 			onItemPurchaseStarted;
		StoreEvents.OnCurrencyBalanceChanged = 			onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged = 				onGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseCancelled = 		onMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsStarted = 		onRestoreTransactionsStarted;
		StoreEvents.OnUnexpectedErrorInStore =			onUnexpectedErrorInStore;
	}
	
	/// <summary>
	/// Throws if called before the catalog is loaded, which on the AppMart path completes
	/// asynchronously.
	/// </summary>
	public VirtualCurrencyPack[] GetListItems()
	{
		return assets.shop_items.currency_packs;
	}
	public void BuyItem(string item_id)
	{
		Debug.Log ("ShopManager.BuyItem: " + item_id);
		if (!ShopManager.IsAppMart)
		{
			StoreInventory.BuyItem(item_id);
		}else
		{
			Debug.Log ("shopAppMart: " + item_id);
			shopAppMart.BuyItem (item_id);
		}
		
	}
	
	/*  Event Store  */
	public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string a, Dictionary<string, string> b)
	{
		// The exact type check skips subclasses of VirtualCurrencyPack, and the cast throws if the
		// pack's PurchaseType is not PurchaseWithMarket.
		if (pvi.GetType () == typeof(VirtualCurrencyPack)) {
			VirtualCurrencyPack virCurPack = (VirtualCurrencyPack)pvi;
			PurchaseWithMarket purchaseWithMarket = (PurchaseWithMarket)virCurPack.PurchaseType;
			
			string item_id = purchaseWithMarket.MarketItem.ProductId;
			
			Debug.Log("onMarketPurchase: " + purchaseWithMarket.MarketItem.ProductId);
	
		}
	}
	public void onMarketRefund(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log("onMarketRefund " + pvi.ItemId);
	}
	/// <summary>
	/// onBuyStart receives the receipt text here but a product id from onItemPurchased, so a
	/// listener can get both kinds of string.
	/// </summary>
	public void onPurchaseComplete(string receiptData)
	{
		Debug.Log ("onPurchaseComplete: receipt=" + receiptData);

		if (onBuyStart != null)
			onBuyStart(receiptData);
	}
	public void onItemPurchased(Soomla.Store.PurchasableVirtualItem pvi, string a)
	{
		if (pvi.GetType () == typeof(VirtualCurrencyPack)) {
			VirtualCurrencyPack virCurPack = (VirtualCurrencyPack)pvi;
			PurchaseWithMarket purchaseWithMarket = (PurchaseWithMarket)virCurPack.PurchaseType;

			string item_id = purchaseWithMarket.MarketItem.ProductId;

			Debug.Log("onItemPurchased: request BuyStoneFlight: " + purchaseWithMarket.MarketItem.ProductId);

			if (onBuyStart != null)
				onBuyStart(item_id);
		}

	}
	public void onGoodEquipped(Soomla.Store.EquippableVG good)
	{
		Debug.Log("onGoodEquipped " + good.ItemId);
	}
	public void onGoodUnequipped(Soomla.Store.EquippableVG good)
	{
		Debug.Log("onGoodUnequipped " + good.ItemId);
	}
	public void onGoodUpgrade(Soomla.Store.VirtualGood good, Soomla.Store.UpgradeVG currentUpgrade) 
	{
		Debug.Log("onGoodUpgrade " + good.ItemId);
	}
	public void onBillingSupported()
	{
		Debug.Log("onBillingSupported ");
	}
	public void onBillingNotSupported()
	{
		Debug.Log("onBillingSupported ");
		// Every onBuyComplete call in this class passes false; the first argument is null here and
		// on popup exit, the item id on cancellation, and the text error on an unexpected store
		// error.
		if (onBuyComplete!=null)
			onBuyComplete(null,false);
	}
	public void onMarketPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log("onMarketPurchaseStarted " + pvi.ItemId);
	}
	public void onItemPurchaseStarted(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log("onItemPurchaseStarted " + pvi.ItemId);
	}
	public void onMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
	{
		Debug.Log("onMarketPurchaseCancelled " + pvi.ItemId);
		if (onBuyComplete != null)
			onBuyComplete(pvi.ItemId,false);
	}
	public void onClosingStore()
	{
		Debug.Log("onClosingStore ");
	}
	public void onUnexpectedErrorInStore(string message)
	{
		Debug.Log("onUnexpectedErrorInStore: " + message);
		if (onBuyComplete != null)
			onBuyComplete("error",false);
	}
	/// <summary>
	/// Lets a closed alert popup report to the onBuyComplete listener that the purchase ended
	/// without success.
	/// </summary>
	public void OnExitAlertPopup()
	{
		if (onBuyComplete != null)
			onBuyComplete(null,false);
	}
	public void onOpeningStore()
	{
		Debug.Log("onOpeningStore ");
	}

	public void  onCurrencyBalanceChanged(Soomla.Store.VirtualCurrency virtualCurrency, int balance, int amountAdded)
	{
		Debug.Log("onCurrencyBalanceChanged :" + amountAdded);
	}
	
	public void  onGoodBalanceChanged(Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{
		Debug.Log("onGoodBalanceChanged :" + amountAdded);
	}
	
	public void  onRestoreTransactionsStarted()
	{
		Debug.Log("onRestoreTransactionsStarted ");
	}
	
}
