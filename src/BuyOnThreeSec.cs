/*
 * While a locked paid level's button is pressed, shows a hold label, and hides it on release.
 * threeSec is called from outside; if the level is still locked, it starts buying "unlock" and
 * logs the level name.
 */
using UnityEngine;
using UnityEngine.EventSystems; // Required when using Event data. 

public class BuyOnThreeSec : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

	public GameObject holdLabel;
	Level level;

	void Start ()
	{

		// Takes the Level from the ButtonToScene on the same object, so that component's level
		// must already be assigned when Start runs.
		level = gameObject.GetComponent<ButtonToScene>().level;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (level.levelType == Level.LevelTypeEnum.paid && (Soomla.Store.StoreInventory.GetItemBalance ("unlock") < 1)) {
			holdLabel.SetActive (true);
		}

	}


	public void OnPointerUp (PointerEventData eventData)
	{
		if (holdLabel){
			holdLabel.SetActive (false);
		}
	}

	public void threeSec ()
	{
		if (level.levelType == Level.LevelTypeEnum.paid && (Soomla.Store.StoreInventory.GetItemBalance ("unlock") < 1)) {

			Soomla.Store.StoreInventory.BuyItem ("unlock");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("ThreeSecBuy:FromLevels:" + gameObject.GetComponent<ButtonToScene>().level.name);
		
		}
	}
}
