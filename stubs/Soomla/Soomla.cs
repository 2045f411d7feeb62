// Stand-in for the Soomla Unity3D store SDK (Soomla.Store) and its example LocalStoreInfo: a store that answers every purchase unpaid unless a test sets SoomlaStore.PayForTests.
using System;
using System.Collections.Generic;
using Soomla.Store;

public static class LocalStoreInfo
{
	public static Dictionary<string, int> CurrencyBalances = new Dictionary<string, int>();

	public static void Init()
	{
		CurrencyBalances = new Dictionary<string, int>(StoreInventory.Balances);
	}
}

namespace Soomla.Store
{
	public class VirtualItem
	{
		public string Name;
		public string Description;
		public string ItemId;
	}

	public abstract class PurchaseType
	{
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket() { }
		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem { ProductId = productId, Price = price };
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency() { }
		public VirtualCurrency(string name, string description, string itemId)
		{
			Name = name; Description = description; ItemId = itemId;
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack() { }
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
		{
			Name = name; Description = description; ItemId = itemId;
			CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem { }
	public class EquippableVG : VirtualGood { }
	public class UpgradeVG : VirtualGood { }

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds)
		{
			Name = name; GoodItemIds = goodItemIds;
		}
	}

	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<string> OnPurchaseComplete;
		public static Action<EquippableVG> OnGoodEquipped;
		public static Action<EquippableVG> OnGoodUnEquipped;
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static Action OnBillingSupported;
		public static Action OnBillingNotSupported;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action OnRestoreTransactionsStarted;
		public static Action<string> OnUnexpectedErrorInStore;
	}

	public static class SoomlaStore
	{
		// Set only by a test's own call: the market then pays for every purchase.
		public static bool PayForTests;
		internal static Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

		public static void Initialize(IStoreAssets storeAssets)
		{
			Items.Clear();
			foreach (VirtualItem[] list in new VirtualItem[][] { storeAssets.GetCurrencies(), storeAssets.GetGoods(), storeAssets.GetCurrencyPacks() })
				foreach (VirtualItem item in list)
					Items[item.ItemId] = item;
			// Balances are kept only in memory, and each new currency starts at 0; Soomla keeps
			// them in its own storage across runs.
			foreach (VirtualCurrency c in storeAssets.GetCurrencies())
				if (!StoreInventory.Balances.ContainsKey(c.ItemId))
					StoreInventory.Balances[c.ItemId] = 0;
		}
	}

	public static class StoreInventory
	{
		internal static Dictionary<string, int> Balances = new Dictionary<string, int>();

		/// <summary>
		/// Everything here happens inside this one call, with no market and no payload. An unknown
		/// or unpurchasable id fires OnUnexpectedErrorInStore. Without PayForTests, each purchase
		/// is cancelled right after the start events.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			VirtualItem item;
			PurchasableVirtualItem pvi = SoomlaStore.Items.TryGetValue(itemId, out item) ? item as PurchasableVirtualItem : null;
			if (pvi == null) {
				if (StoreEvents.OnUnexpectedErrorInStore != null)
					StoreEvents.OnUnexpectedErrorInStore("VirtualItemNotFoundException: " + itemId);
				return;
			}
			if (StoreEvents.OnItemPurchaseStarted != null)
				StoreEvents.OnItemPurchaseStarted(pvi);
			if (StoreEvents.OnMarketPurchaseStarted != null)
				StoreEvents.OnMarketPurchaseStarted(pvi);
			if (!SoomlaStore.PayForTests) {
				if (StoreEvents.OnMarketPurchaseCancelled != null)
					StoreEvents.OnMarketPurchaseCancelled(pvi);
				return;
			}
			// Every item goes through this market path, whatever its PurchaseType; Soomla takes an
			// item priced with PurchaseWithVirtualItem out of a balance instead, with no market.
			PurchaseWithMarket market = pvi.PurchaseType as PurchaseWithMarket;
			// The order id and the receipt are made here rather than by a store, and the receipt
			// always carries purchaseState 0.
			string orderId = "stand-in." + Guid.NewGuid().ToString("N");
			Dictionary<string, string> extra = new Dictionary<string, string>();
			extra["orderId"] = orderId;
			extra["receipt"] = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0}}",
				orderId, market != null ? market.MarketItem.ProductId : itemId, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			if (StoreEvents.OnMarketPurchase != null)
				StoreEvents.OnMarketPurchase(pvi, "", extra);
			// Only currency packs change a balance here; a bought VirtualGood is not counted and
			// no OnGoodBalanceChanged fires, unlike Soomla.
			VirtualCurrencyPack pack = pvi as VirtualCurrencyPack;
			if (pack != null && SoomlaStore.Items.TryGetValue(pack.CurrencyItemId, out item)) {
				int balance;
				Balances.TryGetValue(pack.CurrencyItemId, out balance);
				Balances[pack.CurrencyItemId] = balance += pack.CurrencyAmount;
				if (StoreEvents.OnCurrencyBalanceChanged != null)
					StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, pack.CurrencyAmount);
			}
			if (StoreEvents.OnItemPurchased != null)
				StoreEvents.OnItemPurchased(pvi, "");
		}
	}
}
