/*
 * In-game unlock button. It starts buying "unlock" and logs its source. Once the balance is
 * positive, it messages GameController to GoNext, which loads the next level.
 */
using UnityEngine;

public class UnlockButton : MonoBehaviour
{
	public void threeSec ()
	{

		Soomla.Store.StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		Soomla.Store.StoreInventory.BuyItem ("unlock");
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("ThreeSecBuy:FromGameplay");

	}

	public void onGoodBalanceChanged(Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{

		if (Soomla.Store.StoreInventory.GetItemBalance ("unlock") > 0)
			GameObject.Find ("GameController").SendMessage ("GoNext");
	}
}
