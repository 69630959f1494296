/*
 * Asks the store to restore earlier purchases. After that, any change in a good's balance reloads
 * the current scene so restored items take effect.
 */
using UnityEngine;

public class RestoreButton : MonoBehaviour
{
	



	public void Click(){
	
		Soomla.Store.SoomlaStore.RestoreTransactions ();

		Soomla.Store.StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
	}



	public void onGoodBalanceChanged (Soomla.Store.VirtualGood good, int balance, int amountAdded)
	{

		Application.LoadLevel (Application.loadedLevel);
	}
}
