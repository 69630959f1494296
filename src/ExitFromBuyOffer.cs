/*
 * When its button is clicked, logs the "ExitFromBuyOffer" analytics design event.
 */
using UnityEngine;

public class ExitFromBuyOffer : MonoBehaviour
{

	public void Click(){
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("ExitFromBuyOffer");

	}
}
