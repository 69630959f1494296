/*
 * Intro-screen unlock button that hides itself once "unlock" is owned. threeSec plays a sound,
 * starts the purchase, logs its source and listens for balance changes. Once the balance is
 * positive, it loads the "levels" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUnlockButton : MonoBehaviour
{
	void Start ()
	{
		Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += HideIfBought;
		// Covers a store that finished initializing before this Start, when the event would
		// already have passed.
		if (Soomla.Store.SoomlaStore.Initialized) // If store is already initialized, call HideIfBought
			HideIfBought ();

	}

	public void HideIfBought ()
	{
		if (Soomla.Store.StoreInventory.GetItemBalance ("unlock") > 0)
			gameObject.SetActive (false);
	}

	public void threeSec ()
	{
		GetComponent<AudioSource>().Play();

		Soomla.Store.StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;

		Soomla.Store.StoreInventory.BuyItem ("unlock");

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("ThreeSecBuy:FromIntro");

	}



	public void onGoodBalanceChanged (Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{

		if (Soomla.Store.StoreInventory.GetItemBalance ("unlock") > 0)
			Application.LoadLevel ("levels");
	}
}
