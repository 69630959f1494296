// Stand-in for the Soomla in-app store and the market behind it: a billing service, so the market
// answers unpaid, a second after it is asked, unless a test's own call on Market says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion ();

		VirtualCurrency[] GetCurrencies ();

		VirtualGood[] GetGoods ();

		VirtualCurrencyPack[] GetCurrencyPacks ();

		VirtualCategory[] GetCategories ();
	}

	public class VirtualCurrency
	{
	}

	public class VirtualCurrencyPack
	{
	}

	public class VirtualCategory
	{
	}

	public abstract class PurchaseType
	{
	}

	public class MarketItem
	{
		public double Price;
		public string MarketCurrencyCode = "USD";
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket (string productId, double price)
		{
			MarketItem = new MarketItem { Price = price };
		}
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualGood : PurchasableVirtualItem
	{
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG (string name, string description, string itemId, PurchaseType purchaseType)
		{
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized, OnRestoreTransactionsStarted;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted, OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action<int> OnUnexpectedStoreError;
	}

	/// <summary>
	/// What the market answers; only a test's own call sets it to pay or to fail.
	/// </summary>
	public static class Market
	{
		public static bool pays;
		public static int error;
		/// <summary>The receipt data that a paid purchase comes with.</summary>
		public static Dictionary<string, string> extra = new Dictionary<string, string> ();
		/// <summary>The goods the market holds as paid, which a restore gives back.</summary>
		public static HashSet<string> paid = new HashSet<string> ();
	}

	public static class SoomlaStore
	{
		public static bool Initialized;
		internal static VirtualGood[] goods;

		public static void Initialize (IStoreAssets assets)
		{
			goods = assets.GetGoods ();
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized?.Invoke ();
		}

		public static void RestoreTransactions ()
		{
			StoreEvents.OnRestoreTransactionsStarted?.Invoke ();
			Application.After (1, () => {
				Debug.Log ("market restores " + string.Join (" ", Market.paid));
				foreach (var g in goods.Where (g => Market.paid.Contains (g.ItemId) && StoreInventory.GetItemBalance (g.ItemId) < 1))
					StoreInventory.Give (g);
				StoreEvents.OnRestoreTransactionsFinished?.Invoke (true);
			});
		}
	}

	public static class StoreInventory
	{
		static Dictionary<string, int> balances = new Dictionary<string, int> ();

		public static int GetItemBalance (string itemId)
		{
			return balances.GetValueOrDefault (itemId);
		}

		public static void BuyItem (string itemId)
		{
			var good = SoomlaStore.goods.First (g => g.ItemId == itemId);
			StoreEvents.OnMarketPurchaseStarted?.Invoke (good);
			Application.After (1, () => {
				if (Market.error != 0) {
					Debug.Log ("market error " + Market.error);
					StoreEvents.OnUnexpectedStoreError?.Invoke (Market.error);
				} else if (Market.pays) {
					Debug.Log ("market paid " + itemId);
					Market.paid.Add (itemId);
					StoreEvents.OnMarketPurchase?.Invoke (good, "", Market.extra);
					Give (good);
				} else {
					Debug.Log ("market cancelled " + itemId);
					StoreEvents.OnMarketPurchaseCancelled?.Invoke (good);
				}
			});
		}

		// A lifetime good holds 1 at most.
		internal static void Give (VirtualGood good)
		{
			balances [good.ItemId] = 1;
			StoreEvents.OnGoodBalanceChanged?.Invoke (good, 1, 1);
		}
	}
}
