/*
 * Sets up the store once for the whole game. The first instance survives scene loads, initializes
 * Soomla with StoreAssets and subscribes to purchase, restore and error events. The handlers
 * toggle the Canvas "Loading" overlay, show a NoConnection panel with the error number, and report
 * outcomes to GameAnalytics. Because the object outlives scenes, each handler looks Canvas up
 * again in whatever scene is current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Soomla.Store;

public class UnlockController:MonoBehaviour{

	void Start(){

		// When a later scene brings its own copy, that copy finds two instances and destroys
		// itself before it can initialize the store or subscribe again.
		DontDestroyOnLoad (gameObject);
		if (FindObjectsOfType (GetType ()).Length > 1) {
			Destroy (gameObject);
			return;
		}

		SoomlaStore.Initialize (new StoreAssets ());

		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;


	}

	public void onMarketPurchaseStarted (PurchasableVirtualItem pvi)
	{

		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (true);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PurchaseStarted");
	}


	public void onRestoreTransactionsStarted ()
	{

		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (true);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("RestoreStarted");
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra){


		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (false);

		// Both start empty; TryGetValue fills them only when the key exists.
		string json = "", signature = "";   

		// The "as" cast yields null for non-market purchase types, so only market purchases
		// produce a business event.
		PurchaseWithMarket purchaseType =  pvi.PurchaseType  as PurchaseWithMarket;
		if (purchaseType != null) {   
			MarketItem mi = purchaseType.MarketItem;


			// Both the "originalJson" and "signature" receipt fields must be present in extra, or
			// no business event is sent.
			if (extra.TryGetValue ("originalJson", out json) && extra.TryGetValue ("signature", out signature)) {

				// The price goes into whole cents by multiplying by 100 and truncating; a price of
				// 2.99 gives 299.
				GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(mi.MarketCurrencyCode, (int)(mi.Price*100), pvi.ItemId, pvi.ItemId,"cart", json, signature);

			}

		}
	}

	public void onRestoreTransactionsFinished (bool success)
	{
		// Loading is hidden whether or not the restore succeeded.
		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (false);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("RestoreFinished");
	}


	public void onMarketPurchaseCancelled (PurchasableVirtualItem pvi)
	{
		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (false);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("PurchaseCancelled");
	}



	public void onUnexpectedStoreError(int error){



		GameObject.Find ("Canvas").transform.Find ("Loading").gameObject.SetActive (false);
		// NoConnection is activated first, because GameObject.Find on the next line only finds
		// active objects.
		GameObject.Find ("Canvas").transform.Find ("NoConnection").gameObject.SetActive (true);
		GameObject.Find ("ErrorNum").GetComponent<Text>().text=error.ToString();
		// The store error code is logged at Info severity.
		GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GA_Error.GAErrorSeverity.GAErrorSeverityInfo, "StoreError: " +error.ToString());
	}



}
